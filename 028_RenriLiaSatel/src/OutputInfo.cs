/*
 * Extends the device information parsed from a raw panel reply with the output's function, read
 * from byte index 2 of the same data.
 */
using RenriLia.Satel.Driver.Data;
using System.Collections.Generic;

namespace RenriLia.Satel
{
    public class OutputInfo : DeviceInfo
    {
        public readonly OutputFunction outputFunction;

        /// <summary>
        /// Известная информация о выходе
        /// Function Byte 2 
        /// </summary>
        public OutputInfo(List<byte> data) : base(data)
        {
            outputFunction = (OutputFunction)data[2];
        }


    }
}
