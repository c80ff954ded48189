/*
 * Connects to a learner over TCP port 4998, queues "get_IRL" on start, and reports the learner as
 * connected. Each received line must contain "sendir,2:1,". That text and the field after it are
 * removed, and the rest goes to OnLearnerDataReceived; other lines send an empty string.
 */
using System.Text;
using System.Threading.Tasks;
using BOSCommon.Drivers.Common;
using BOSCommon.Drivers.Parsers;
using BOSCommon.Drivers.SendQueue;

namespace RenriLia.GC100.Driver
{
    public class IRLITachDriver : BOSCommon.Drivers.BOSTcpClient
    {
        private readonly GC100 mDevice;
        private const byte CarriageReturn = 13;

        public override DebugType DebugEncoding => DebugType.Ascii;


        public IRLITachDriver(string address, GC100 device) : base(device, address, 4998)
        {
            mDevice = device;
        }

        public override Task StartAsync()
        {
            Parser = new LineParser(CarriageReturn);

            string command = "get_IRL\r";
            // Queued as raw ASCII bytes with the carriage return included.
            Enqueue(new RawQueueItem("OnClientConnected", Encoding.ASCII.GetBytes(command)));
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
        /// <param name="response"></param>
        public override Task OnReceiveAsync(byte[] response)
        {
            string returnString = Encoding.ASCII.GetString(response).TrimEnd('\r');
            string code = UncompressString(returnString);
            mDevice.OnLearnerDataReceived(code);
            return Task.CompletedTask;
        }


        /// <summary>
        /// Example: "sendir,2:1,5,38000,1,1,10,20" loses the prefix and then everything up to the
        /// first comma, leaving "38000,1,1,10,20". With no comma left, IndexOf gives -1 and the
        /// whole remaining text is returned.
        /// </summary>
        private string UncompressString(string str)
        {
            if (str.Contains("sendir,2:1,"))
                str = str.Replace("sendir,2:1,", "");
            else
                return "";

            return str.Substring(str.IndexOf(',') + 1);
        }
    }
}
