using System;

namespace BOSCommon.Data
{
    /// <summary>
    /// An entry of a user's event list: an alert, an event or an internal mail.
    /// </summary>
    [Serializable]
    public class Event
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public EventType MessageType { get; set; }
        public DateTime Time { get; set; } = DateTime.Now;
        public string Subject { get; set; }
        public string Message { get; set; }

        /// <summary>Web path of the image shown with the event.</summary>
        public string Image { get; set; }

        /// <summary>Sound file played when the event arrives.</summary>
        public string Sound { get; set; }
        public string TTSText { get; set; }
        public int TTSDelay { get; set; }

        /// <summary>User path of the sender of an internal mail.</summary>
        public string From { get; set; }
        public string FromDisplay { get; set; }
        public string FromEmail { get; set; }
        public string To { get; set; }

        public bool Seen { get; set; }
        public bool AcknowledgmentRequired { get; set; }
        public bool Acknowledged { get; set; }
        public string AcknowledgedBy { get; set; }
        public string Comment { get; set; }
    }
}
