using System;
using System.Collections.Generic;
using BOSCommon.Log.Common;

namespace BOSCommon.Log.Data
{
    /// <summary>One line of the admin log: a change made to the configuration by a user.</summary>
    [Serializable]
    public class AdminLog : LogDataCommon
    {
        public const string TableName = "Admin";

        public string User { get; set; }

        /// <summary>What was done ("Configuration", "Backup", "Update"...).</summary>
        public string SourceType { get; set; }

        public string Message { get; set; }

        public override List<SearchFilterColumnDetails> GetSearchColumns()
        {
            return new List<SearchFilterColumnDetails>
            {
                new SearchFilterColumnDetails("user", User),
                new SearchFilterColumnDetails("type", SourceType),
                new SearchFilterColumnDetails("message", Message),
            };
        }
    }
}
