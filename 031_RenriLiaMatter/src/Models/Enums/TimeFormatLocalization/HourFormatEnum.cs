/*
 * Byte-backed hour format, where UseActiveLocale sits at 255, well apart from 0 and 1.
 */
namespace RenriLia.Matter.Models.Enums.TimeFormatLocalization
{
    public enum HourFormatEnum : byte
    {
        hr12 = 0,
        hr24 = 1,

        UseActiveLocale = 255,
    }
}
