using System;
using System.Collections.Generic;
using BOSCommon.Log.Common;

namespace BOSCommon.Log.Data
{
    /// <summary>One line of the debug log: a trace written by a node, driver or the server.</summary>
    [Serializable]
    public class DebugLog : LogDataCommon
    {
        public const string TableName = "Debug";

        /// <summary>When false, nodes and drivers skip building and writing debug lines.</summary>
        public static bool DebugEnabled { get; set; }

        public DebugLogSourceType Source { get; set; }

        /// <summary>Path of the node that wrote the line; empty for the server.</summary>
        public string Path { get; set; }

        public string Message { get; set; }

        public override List<SearchFilterColumnDetails> GetSearchColumns()
        {
            return new List<SearchFilterColumnDetails>
            {
                new SearchFilterColumnDetails("source", Source.ToString()),
                new SearchFilterColumnDetails("path", Path),
                new SearchFilterColumnDetails("message", Message),
            };
        }
    }
}
