/*
 * Carries the handle string of the schedule to make active, given to the constructor.
 */
namespace RenriLia.Matter.Models.Commands.Thermostat.Request;

public class SetActiveScheduleRequestCommand
{
    public SetActiveScheduleRequestCommand(string scheduleHandle)
    {
        ScheduleHandle = scheduleHandle;
    }

    public string ScheduleHandle { get; set; } = null!;
}
