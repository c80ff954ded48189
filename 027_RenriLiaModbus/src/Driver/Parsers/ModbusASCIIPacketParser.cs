using System.Text;
using BOSCommon.Drivers.Common;

namespace RenriLia.Modbus.Driver.Parsers
{
    public class ModbusASCIIPacketParser : ParserBase
    {
        public override byte[] StartBytes
        {
            // 0x3A is the ':' character that starts an ASCII frame.
            get { return new byte[] {0x3A}; }
        }

        public override bool CheckStartBytes
        {
            get { return true; }
        }

        public override bool IsCommandComplete(byte[] data, int length)
        {
            string dataString = Encoding.ASCII.GetString(data, 0, length);
            // The received bytes are decoded on each check, so a CR LF anywhere in them ends the frame.
            if (dataString.Contains("\r\n"))
            {
                return true;
            }

            return false;
        }
    }
}
