using System;

namespace BOSCommon.Log.Data
{
    /// <summary>One line of the monitor log: a node value that changed.</summary>
    [Serializable]
    public class MonitorLog
    {
        /// <summary>When false, value changes are not written to the monitor log.</summary>
        public static bool LoggingEnabled { get; set; } = true;

        public long ID { get; set; }

        public DateTime Time { get; set; }

        public string Path { get; set; }

        public string Value { get; set; }

        public string User { get; set; }
    }
}
