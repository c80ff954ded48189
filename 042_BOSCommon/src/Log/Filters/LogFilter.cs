using System;
using System.Globalization;

namespace BOSCommon.Log.Filters
{
    /// <summary>
    /// Which page of a log to read: newest first, <see cref="Limit"/> rows a page, bounded by
    /// <see cref="StartTime"/> and <see cref="EndTime"/> (MinValue/MaxValue: no bound) and matching
    /// <see cref="SearchText"/> ("word" or "column:word" terms, all of which must match).
    /// </summary>
    [Serializable]
    public class LogFilter
    {
        public LogFilter()
            : this(CultureInfo.InvariantCulture)
        {
        }

        public LogFilter(CultureInfo culture)
        {
            Culture = culture ?? CultureInfo.InvariantCulture;
        }

        /// <summary>Culture of the client, used to read dates typed into the search text.</summary>
        public CultureInfo Culture { get; set; }

        /// <summary>Page number, the first page is 1.</summary>
        public int CurrentPage { get; set; } = 1;

        public int Limit { get; set; } = 100;

        public DateTime StartTime { get; set; } = DateTime.MinValue;

        public DateTime EndTime { get; set; } = DateTime.MaxValue;

        public string SearchText { get; set; }
    }
}
