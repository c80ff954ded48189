/*
 * Carries the list of time zone entries for a set-time-zone request, held as passed.
 */
using RenriLia.Matter.Models.Structs.TimeSync;

namespace RenriLia.Matter.Models.Commands.TimeSync.Request;

public class SetTimeZoneCommand
{
    public SetTimeZoneCommand(List<TimeZoneStruct> timeZone)
    {
        TimeZone = timeZone;
    }

    public List<TimeZoneStruct> TimeZone { get; set; } = null!;
}
