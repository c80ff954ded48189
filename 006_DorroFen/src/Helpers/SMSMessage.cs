/*
 * Plain SMS data, plus a log entry that snapshots a message with its direction and time.
 */
using System;

namespace DorroFen.Helpers
{
    [Serializable]
    public class SMSMessage
    {
        public string Number { get; set; }
        public string Text { get; set; }

    }

    [Serializable]
    public class SMSMessageLog : SMSMessage
    {
        public SMSMessageLog(bool isIncoming, SMSMessage sms)
        {
            InOut = isIncoming ? "In" : "Out";
            // Local time in the general "G" format, whose layout follows the current culture.
            MessageDateTime = DateTime.Now.ToString("G");
            Number = sms.Number;
            Text = sms.Text;
        }

        public SMSMessageLog()
        {
        }
        public string InOut { get; set; }
        public string MessageDateTime { get; set; }
    }
}
