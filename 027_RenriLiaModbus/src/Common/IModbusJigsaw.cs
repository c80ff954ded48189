/*
 * Interface requiring a settable ModbusDriver property and a RegisterModbusNode method that takes
 * a Modbus value.
 */
using RenriLia.Modbus.Driver;

namespace RenriLia.Modbus.Common
{
    public interface IModbusJigsaw
    {
        public ModbusDriver ModbusDriver { get; set; }
        public void RegisterModbusNode(Modbus zwaveNode);
    }
}
