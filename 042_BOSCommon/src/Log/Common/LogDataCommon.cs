using System;

namespace BOSCommon.Log.Common
{
    /// <summary>What every line of the server's logs has: its row number and time.</summary>
    [Serializable]
    public abstract class LogDataCommon
    {
        /// <summary>Row number in its log, rising; 0 until stored.</summary>
        public long ID { get; set; }

        public DateTime Time { get; set; } = DateTime.Now;

        /// <summary>The text columns a search can name ("device:x"), with their values.</summary>
        public abstract System.Collections.Generic.List<SearchFilterColumnDetails> GetSearchColumns();
    }
}
