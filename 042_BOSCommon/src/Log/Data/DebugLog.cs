using System;

namespace BOSCommon.Log.Data
{
    /// <summary>One line of the debug log: a trace written by a node, driver or the server.</summary>
    [Serializable]
    public class DebugLog
    {
        /// <summary>When false, nodes and drivers skip building and writing debug lines.</summary>
        public static bool DebugEnabled { get; set; }

        public long ID { get; set; }

        public DateTime Time { get; set; }

        public DebugLogSourceType Source { get; set; }

        public string Path { get; set; }

        public string Message { get; set; }
    }
}
