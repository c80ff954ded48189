/*
 * Receives learned IR codes from a learner on a serial port at 9600 baud, with 8 data bits, no
 * parity, one stop bit and no handshake. Start and stop only report the learner connection to the
 * GC100. Each carriage-return line is expanded from its "GC-IRL," form and passed to
 * OnLearnerDataReceived, and SetTimoutAsync writes a timeout command straight to the port.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Threading.Tasks;
using BOSCommon.Drivers.Common;
using BOSCommon.Drivers.Parsers;
using BOSCommon.Drivers.SendQueue;
using BOSCommon.Log.Data;

namespace RenriLia.GC100.Driver
{
    /// <summary>
    /// Driver for Serial ports
    /// </summary>
    public class IRLSerialDriver : BOSCommon.Drivers.BOSSerialClient
    {
        private readonly GC100 mDevice;
        private const byte CarriageReturn = 13;

        public override DebugType DebugEncoding => DebugType.Ascii;
        
        


        public IRLSerialDriver(string portName, GC100 gc100) : base(gc100, portName, 9600, 8, Parity.None, StopBits.One, Handshake.None)
        {
            mDevice = gc100;
        }


        public override Task StartAsync()
        {
            Parser = new LineParser(CarriageReturn);
            mDevice.OnLearnerConnected(true);
            return Task.CompletedTask;
        }

        public override Task StopAsync()
        {
            mDevice.OnLearnerConnected(false);

            return Task.CompletedTask;
        }

        /// <summary>The learner's connection is not the GC-100's: its end changes only LearnerConnected (StopAsync).</summary>
        public override void ConnectionDropped()
        {
        }


        /// <summary>
        /// Parse the data into commands so we know what the response was, then process the command
        /// </summary>
        /// <param name="data"></param>
        public override Task OnReceiveAsync(byte[] data)
        {
            // Trailing carriage returns are trimmed before the prefix check.
            string returnString = Encoding.ASCII.GetString(data).TrimEnd('\r');
            string code = UncompressString(returnString);
            mDevice.OnLearnerDataReceived(code);
            return Task.CompletedTask;
        }


        

        /// <summary>
        /// Same expansion as the IP learner: the first value, then ",1,1", then the body with the
        /// letters A to D replaced by the first four value pairs. Example:
        /// "GC-IRL,38000,1,2,3,4,5,6C" gives C = ",5,6", so the result is
        /// "38000,1,1,1,2,3,4,5,6,5,6". Lines without the prefix return an empty string.
        /// </summary>
        private string UncompressString(string str)
        {
            if (str.Contains("GC-IRL,"))
            {
                str = str.Replace("GC-IRL,", "");
            }
            else
                return "";

            string uncompressedString = str.Substring(0, str.IndexOf(','));
            uncompressedString += ",1,1"; //Uncompressed commands don't have the 1, 1 value at the start

            //Split into an array by commas
            string[] strArray = str.Substring(str.IndexOf(',')).Replace("A", "").Replace("B", "").Replace("C", "").Replace("D", "").Split(',');
            string pairA = "";
            string pairB = "";
            string pairC = "";
            string pairD = "";
            //Replace the values
            for (int i = 1; i + 1 < strArray.Length; i++)
            {
                if (i == 1)
                    pairA = "," + strArray[i] + "," + strArray[i + 1];
                if (i == 3)
                    pairB = "," + strArray[i] + "," + strArray[i + 1];
                if (i == 5)
                    pairC = "," + strArray[i] + "," + strArray[i + 1];
                if (i == 7)
                    pairD = "," + strArray[i] + "," + strArray[i + 1];
            }

            //Rebuild the string
            uncompressedString += str.Substring(str.IndexOf(',')).Replace("A", pairA);
            uncompressedString = uncompressedString.Replace("B", pairB);
            uncompressedString = uncompressedString.Replace("C", pairC);
            uncompressedString = uncompressedString.Replace("D", pairD);
            return uncompressedString;
        }

        /// <summary>
        /// Maps 0 to "e1", 1 to "e2", 2 to "e3" and 3 to "e4"; any other value keeps the default
        /// "e1". The bytes are written at once with WriteAsync instead of being queued.
        /// </summary>
        public async Task SetTimoutAsync(int time)
        {
            string command = "e1\r";
            if (time == 0)
                command = "e1\r";
            else if (time == 1)
                command = "e2\r";
            else if (time == 2)
                command = "e3\r";
            else if (time == 3)
                command = "e4\r";

            await WriteAsync("SetTimout", Encoding.ASCII.GetBytes(command));
        }
    }
}
