/*
 * Turns a driver command string into a serial frame and carries it as an acknowledged queue item
 * with an AckTimeout of 5000. The frame is the command bytes, then their byte sum as two uppercase
 * hex characters, then CR and LF.
 */
using System.Linq;
using System.Text;
using BOSCommon.Drivers.Common;

namespace RenriLia.DSC.Driver.Common
{
    public class DSCQueueItem : QueueItemAck
    {
        public override double AckTimeout => 5000;
        
        public DSCQueueItem(string name, string data) {
            Name = name;
            Data = PrepareCommand(data);
        }

        private static byte[] PrepareCommand(string request)
        {
            // Four extra bytes hold the two checksum characters and the CR LF terminator, so
            // request "000" gives a seven-byte buffer.
            var buffer = new byte[request.Length + 4];

            var len = buffer.Length;

            // RS232 is ACII so all these characters are guarenteed to be in the wanted values range.
            var dataArray = Encoding.Default.GetBytes(request);
            
            // Fill characters.
            for (int i = 0; i < request.Length; i++)
            {
                buffer[i] = dataArray[i];
            }

            // calculate checksum
            byte crc = dataArray.Aggregate<byte, byte>(0, (current, foo) => (byte) (current + foo));
            byte[] crcArray = { crc };
            string crcString = crcArray[0].ToString("X2");
            
            // Fill last 4 characters.
            dataArray = Encoding.Default.GetBytes(crcString.ToUpperInvariant());
            buffer[len - 4] = dataArray[0];
            buffer[len - 3] = dataArray[1];
            buffer[len - 2] = 0xD; // \r
            buffer[len - 1] = 0xA; // \n

            return buffer;
        }
    }
}
