/*
 * Names the five kinds of schedule event: Time, Dawn, Day, Dusk and Night.
 */
namespace RenriLia.Tasks.Common.Schedule
{
    public enum ScheduleEventType
    {
        Time, Dawn, Day, Dusk, Night
    }
}
