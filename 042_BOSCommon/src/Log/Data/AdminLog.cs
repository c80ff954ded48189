using System;

namespace BOSCommon.Log.Data
{
    /// <summary>One line of the admin log: a change made to the configuration by a user.</summary>
    [Serializable]
    public class AdminLog
    {
        public long ID { get; set; }

        public DateTime Time { get; set; }

        public string User { get; set; }

        public string Path { get; set; }

        public string Message { get; set; }
    }
}
