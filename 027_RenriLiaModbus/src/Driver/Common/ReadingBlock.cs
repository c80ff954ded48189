/*
 * Holds one planned read: the data point whose address starts it and how many bits or registers to
 * read from there.
 */
using RenriLia.Modbus.Common;

namespace RenriLia.Modbus.Driver.Common
{
    public class ReadingBlock
    {
        public int Quantity { get; }

        public ModbusDataPoint FirstDataPoint { get; }

        public ReadingBlock(int quantity, ModbusDataPoint firstDataPoint)
        {
            Quantity = quantity;
            FirstDataPoint = firstDataPoint;
        }
    }
}
