/*
 * Receives learned IR codes from a learner over TCP at an address and port given by the caller.
 * Starting and stopping only report the learner connection to the GC100, and nothing is sent on
 * start. Each carriage-return line is expanded from its "GC-IRL," form by UncompressString and
 * passed to OnLearnerDataReceived, with an empty string for lines that lack that prefix.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using BOSCommon.Drivers.Parsers;
using Timer = System.Timers.Timer;
using BOSCommon.Drivers.Common;
using RenriLia.GC100.Driver.Common;
using RenriLia.GC100.Driver.Commands;

namespace RenriLia.GC100.Driver
{
    public class IRLIPDriver : BOSCommon.Drivers.BOSTcpClient
    {
        private readonly GC100 mDevice;
        private const byte CarriageReturn = 13;

        public override DebugType DebugEncoding => DebugType.Ascii;

        public IRLIPDriver(string address, int port, GC100 device) : base(device, address, port)
        {
            mDevice = device;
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

        public override Task OnReceiveAsync(byte[] response)
        {
            string returnString = Encoding.ASCII.GetString(response).TrimEnd('\r');
            string code = UncompressString(returnString);
            mDevice.OnLearnerDataReceived(code);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Keeps the first value, adds ",1,1", then takes the next eight values as pairs A to D and
        /// replaces each letter with its pair. Example: "GC-IRL,40000,10,20,30,40AB" gives A =
        /// ",10,20" and B = ",30,40", so the result is "40000,1,1,10,20,30,40,10,20,30,40". Only
        /// the first four pairs can be referenced, and a letter whose pair is missing expands to
        /// nothing.
        /// </summary>
        private string UncompressString(string str)
        {
            if (str.Contains("GC-IRL,"))
            {
                str = str.Replace("GC-IRL,", "");
            }
            else
                return "";

            // The text after the prefix must contain a comma; the first field runs up to it.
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
        /// Queued through the base client as a SetTimeout item, whereas the serial learner writes
        /// its timeout command directly.
        /// </summary>
        public void SetTimout(int time)
        {
            Enqueue(new SetTimeout(time));
        }
    }
}
