using System;
using System.Text;
using System.Threading.Tasks;
using BOSCommon.Drivers.Common;

namespace DorroFen.Helpers
{
    /// <summary>
    /// Modem command queued with acknowledgement. The request is sent as ASCII ending in CRLF.
    /// </summary>
    public class GSMQueueObject : QueueItemAck
    {
        public override double AckTimeout => 5000; //ms

        public SMSMessage SMSObject;

        public GSMQueueObject(string name, string request, SMSMessage smsObject)
        {
            Name = name;
            // Non-ASCII characters in request are replaced during encoding.
            Data = Encoding.ASCII.GetBytes(request+"\r\n");
            SMSObject = smsObject;
        }

        public GSMQueueObject(string name, string request)
        {
            Name = name;
            Data = Encoding.ASCII.GetBytes(request+"\r\n");
            SMSObject = null;
        }

        /// <summary>
        /// We do not want to requeue the MakeCall because we are going to get an unsolicited string from the hybrid.
        /// So instead, just call OnAck after the timeout period.
        /// </summary>
        /// <returns></returns>
        public override async Task OnAckTimeoutAsync()
        {
            // The name check is an exact, case-sensitive match.
            if (Name == "MakeCall")
            {
                await OnAckAsync();
            }
            else
            {
                await base.OnAckTimeoutAsync();
            }
        }
    }
}
