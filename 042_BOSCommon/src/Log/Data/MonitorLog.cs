using System;
using System.Collections.Generic;
using BOSCommon.Log.Common;

namespace BOSCommon.Log.Data
{
    /// <summary>One line of the monitor log: a node value that changed.</summary>
    [Serializable]
    public class MonitorLog : LogDataCommon
    {
        public const string TableName = "Monitor";

        /// <summary>When false, value changes are not written to the monitor log.</summary>
        public static bool LoggingEnabled { get; set; } = true;

        /// <summary>Path of the value that changed.</summary>
        public string Path { get; set; }

        public string Value { get; set; }

        /// <summary>Who changed it; empty for a change made by the device itself.</summary>
        public string User { get; set; }

        public override List<SearchFilterColumnDetails> GetSearchColumns()
        {
            return new List<SearchFilterColumnDetails>
            {
                new SearchFilterColumnDetails("path", Path),
                new SearchFilterColumnDetails("value", Value),
                new SearchFilterColumnDetails("user", User),
            };
        }
    }
}
