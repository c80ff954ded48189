namespace TelvaZo.Controls
{
    /// <summary>
    /// Formats ending in TT use a 12-hour clock; Hidden hides the time.
    /// </summary>
    public enum TimeFormatEnum
    {
        HHmmss,
        hhmmssTT,
        HHmm,
        hhmmTT,
        Hidden,
    }

    /// <summary>
    /// Hidden hides the date.
    /// </summary>
    public enum DateFormatEnum
    {
        ddMMyyyy,
        MMddyyyy,
        yyyyMMdd,
        Hidden,
    }
}
