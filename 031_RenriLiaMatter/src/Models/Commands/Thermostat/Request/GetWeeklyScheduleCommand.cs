/*
 * Carries a get-weekly-schedule request as two bitmaps, one for the days and one for the mode of
 * the transitions to return.
 */
using RenriLia.Matter.Models.Bitmaps.Thermostat;

namespace RenriLia.Matter.Models.Commands.Thermostat.Request;

public class GetWeeklyScheduleCommand
{
    public GetWeeklyScheduleCommand(ScheduleDayOfWeekBitmap daysToReturn, ScheduleModeBitmap modeToReturn)
    {
        DaysToReturn = daysToReturn;
        ModeToReturn = modeToReturn;
    }

    public ScheduleDayOfWeekBitmap DaysToReturn { get; set; }
    public ScheduleModeBitmap ModeToReturn { get; set; }
}
