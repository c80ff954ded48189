using System;
using System.Collections.Generic;
using BOSCommon.Log.Common;

namespace BOSCommon.Log.Data
{
    /// <summary>One line of the users log: a log-in, log-out or refused log-in of a client.</summary>
    [Serializable]
    public class UsersLog : LogDataCommon
    {
        public const string TableName = "Users";

        public string User { get; set; }

        public string Device { get; set; }

        /// <summary>Address the client came from.</summary>
        public string Address { get; set; }

        public string Message { get; set; }

        public override List<SearchFilterColumnDetails> GetSearchColumns()
        {
            return new List<SearchFilterColumnDetails>
            {
                new SearchFilterColumnDetails("user", User),
                new SearchFilterColumnDetails("device", Device),
                new SearchFilterColumnDetails("address", Address),
                new SearchFilterColumnDetails("message", Message),
            };
        }
    }
}
