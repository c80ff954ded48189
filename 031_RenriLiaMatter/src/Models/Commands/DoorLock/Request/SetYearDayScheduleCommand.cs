/*
 * Describes a year day schedule for one user with a schedule index, a user index, and a local
 * start time and local end time as uints, all stored without checks.
 */
namespace RenriLia.Matter.Models.Commands.DoorLock.Request
{
    public class SetYearDayScheduleCommand
    {
        public SetYearDayScheduleCommand(byte yearDayIndex, ushort userIndex, uint localStartTime, uint localEndTime)
        {
            YearDayIndex = yearDayIndex;
            UserIndex = userIndex;
            LocalStartTime = localStartTime;
            LocalEndTime = localEndTime;
        }

        public byte YearDayIndex { get; set; }
        public ushort UserIndex { get; set; }
        public uint LocalStartTime { get; set; }
        public uint LocalEndTime { get; set; }
    }
}
