/*
 * Carries a set-UTC-time request: the time as an unsigned 64-bit count, plus enums for its
 * granularity and for the source it came from.
 */
using RenriLia.Matter.Models.Enums.TimeSync;

namespace RenriLia.Matter.Models.Commands.TimeSync.Request;

public class SetUTCTimeCommand
{
    public SetUTCTimeCommand(ulong uTcTime, GranularityEnum granularity, TimeSourceEnum timeSource)
    {
        UTCTime = uTcTime;
        Granularity = granularity;
        TimeSource = timeSource;
    }

    public ulong UTCTime { get; set; }
    public GranularityEnum Granularity { get; set; }
    public TimeSourceEnum TimeSource { get; set; }
}
