using System;

namespace BOSCommon.Log.Common
{
    /// <summary>One line of the devices log: what a node (device) reported and when.</summary>
    [Serializable]
    public class DevicesLog
    {
        public DevicesLog()
        {
        }

        public DevicesLog(MessageType type, string assembly, string device, string message)
        {
            Time = DateTime.Now;
            Type = type;
            Assembly = assembly;
            Device = device;
            Message = message;
        }

        /// <summary>Row number in the log store; 0 until stored.</summary>
        public long ID { get; set; }

        public DateTime Time { get; set; }

        public MessageType Type { get; set; }

        /// <summary>Assembly (part) that wrote the message.</summary>
        public string Assembly { get; set; }

        /// <summary>Path of the node the message is about.</summary>
        public string Device { get; set; }

        public string Message { get; set; }

        /// <summary>Icon of the node, filled in for clients; not stored.</summary>
        public string Image { get; set; }

        /// <summary>Two stored rows are the same message when their IDs match.</summary>
        public override bool Equals(object obj)
        {
            return obj is DevicesLog other && (ID != 0 ? ID == other.ID : ReferenceEquals(this, other));
        }

        public override int GetHashCode()
        {
            return ID != 0 ? ID.GetHashCode() : base.GetHashCode();
        }

        public override string ToString()
        {
            return $"{Time:yyyy-MM-dd HH:mm:ss} {Type} {Device}: {Message}";
        }
    }
}
