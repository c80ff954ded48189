namespace RenriLia.Matter.Models.Enums.TimeFormatLocalization
{
    /// <summary>
    /// Matter CalendarTypeEnum (values as the Matter specification numbers them).
    /// </summary>
    public enum CalendarTypeEnum : byte
    {
        Buddhist = 0,
        Chinese = 1,
        Coptic = 2,
        Ethiopian = 3,
        Gregorian = 4,
        Hebrew = 5,
        Indian = 6,
        Islamic = 7,
        Japanese = 8,
        Korean = 9,
        Persian = 10,
        Taiwanese = 11,
        UseActiveLocale = 255,
    }
}
