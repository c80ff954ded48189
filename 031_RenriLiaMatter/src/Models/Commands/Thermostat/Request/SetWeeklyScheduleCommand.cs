/*
 * Carries a set-weekly-schedule request: a transition count, day and mode bitmaps, and the
 * transitions list, all taken from the constructor.
 */
using RenriLia.Matter.Models.Bitmaps.Thermostat;
using RenriLia.Matter.Models.Structs.Thermostat;

namespace RenriLia.Matter.Models.Commands.Thermostat.Request;

public class SetWeeklyScheduleCommand
{
    public SetWeeklyScheduleCommand(byte numberOfTransitionsForSequence,
        ScheduleDayOfWeekBitmap dayOfWeekForSequence,
        ScheduleModeBitmap modeForSequence,
        List<WeeklyScheduleTransitionStruct> transition)
    {
        // The byte count (0 to 255) and the list length are stored as given, separately, so
        // callers keep them consistent, such as 2 with a two-item list.
        NumberOfTransitionsForSequence = numberOfTransitionsForSequence;
        DayOfWeekForSequence = dayOfWeekForSequence;
        ModeForSequence = modeForSequence;
        Transitions = transition;
    }

    public byte NumberOfTransitionsForSequence { get; set; }
    public ScheduleDayOfWeekBitmap DayOfWeekForSequence { get; set; }
    public ScheduleModeBitmap ModeForSequence { get; set; }
    public List<WeeklyScheduleTransitionStruct> Transitions { get; set; }
}
