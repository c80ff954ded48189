using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RenriLia.Satel.Driver.Data
{
    /// <summary>
    /// The panel's answer to a device-name read (0xEE): data is what follows the command byte,
    /// device type, device number, one type-dependent byte (the function for an output), then the
    /// 16-character name.
    /// </summary>
    public class DeviceInfo
    {
        public readonly DeviceType deviceType;
        public readonly int deviceNumber;
        public readonly string name;

        public DeviceInfo(List<byte> data)
        {
            deviceType = (DeviceType)data[0];
            deviceNumber = data[1];
            name = Encoding.ASCII.GetString(data.Skip(3).ToArray()).Trim();
        }
    }
}
