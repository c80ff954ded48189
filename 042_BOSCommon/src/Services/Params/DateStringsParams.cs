using System;

namespace BOSCommon.Services.Params
{
    /// <summary>
    /// A calendar date a client asks the names for (Time.GetCalendarStrings).
    /// </summary>
    [Serializable]
    public class DateStringsParams
    {
        public int Year { get; set; }
        public int Month { get; set; }
        public int Day { get; set; }
    }
}
