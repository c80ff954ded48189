using BOSCommon.Drivers.Common;
using BOSCommon.Node.Common;

namespace BOSCommon.Interfaces
{
    /// <summary>
    /// A Jigsaw node with an internal RS485 port: device nodes (Basic, Modbus, BACnet) register
    /// with it and send through its serial driver (null while the RS485 connection is off).
    /// </summary>
    public interface IRS485Jigsaw
    {
        IDriver SerialDriver { get; }

        void RegisterRS485Node(NodeBase node);
    }
}
