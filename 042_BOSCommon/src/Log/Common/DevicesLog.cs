using System;
using System.Collections.Generic;

namespace BOSCommon.Log.Common
{
    /// <summary>One line of the devices log: what a node (device) reported and when.</summary>
    [Serializable]
    public class DevicesLog : LogDataCommon
    {
        public const string TableName = "Devices";

        public DevicesLog()
        {
        }

        public DevicesLog(MessageType type, string assembly, string device, string message)
        {
            Type = type;
            Assembly = assembly;
            Device = device;
            Message = message;
        }

        public MessageType Type { get; set; }

        /// <summary>Assembly (part) that wrote the message.</summary>
        public string Assembly { get; set; }

        /// <summary>Path of the node the message is about.</summary>
        public string Device { get; set; }

        public string Message { get; set; }

        /// <summary>Icon of the node, filled in for clients; not stored.</summary>
        public string Image { get; set; }

        public override List<SearchFilterColumnDetails> GetSearchColumns()
        {
            return new List<SearchFilterColumnDetails>
            {
                new SearchFilterColumnDetails("type", Type.ToString()),
                new SearchFilterColumnDetails("device", Device),
                new SearchFilterColumnDetails("message", Message),
            };
        }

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
