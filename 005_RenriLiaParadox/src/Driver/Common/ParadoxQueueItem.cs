/*
 * Wraps one text command for the serial queue, storing it as bytes with a carriage return
 * appended, and counts any reply line as its acknowledgement.
 */
using BOSCommon.Drivers.Common;
using System.Text;

namespace RenriLia.Paradox.Driver.Common
{
    public class ParadoxQueueItem : QueueItemAck
    {
        private const char CarriageReturn = '\r';
        private readonly string mSendData;
        public ParadoxQueueItem(string name, string data)
        {
            Name = name;
            mSendData = data;

            Data = Encoding.Default.GetBytes(data + CarriageReturn);
        }
        public override double AckTimeout
        {
            get
            {
                return 10000;
            }
        }
        /// <summary>
        /// The response text is not examined; receiving any line acknowledges the item.
        /// </summary>
        public void CheckResponse(string response)
        {
            OnAck();
        }
    }
}
