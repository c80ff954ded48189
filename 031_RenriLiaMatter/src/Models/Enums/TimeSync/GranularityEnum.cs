/*
 * Byte-backed time granularity that gets finer with each higher value, from NoTimeGranularity at 0
 * to MicrosecondsGranularity at 4.
 */
namespace RenriLia.Matter.Models.Enums.TimeSync
{
    public enum GranularityEnum : byte
    {
        NoTimeGranularity = 0,
        MinutesGranularity = 1,
        SecondsGranularity = 2,
        MillisecondsGranularity = 3,
        MicrosecondsGranularity = 4,
    }
}
