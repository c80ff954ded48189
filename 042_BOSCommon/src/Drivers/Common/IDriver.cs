using System.Threading.Tasks;

namespace BOSCommon.Drivers.Common
{
    /// <summary>
    /// What a device node needs from its driver: open and close the connection to the device.
    /// </summary>
    public interface IDriver
    {
        Task ConnectAsync();

        Task DisconnectAsync();
    }
}
