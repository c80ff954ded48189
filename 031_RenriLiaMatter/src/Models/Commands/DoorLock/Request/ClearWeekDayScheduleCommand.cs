/*
 * Names the week day schedule to clear by two keys: a byte schedule index and the ushort index of
 * the user it belongs to.
 */
namespace RenriLia.Matter.Models.Commands.DoorLock.Request
{
    public class ClearWeekDayScheduleCommand
    {
        public ClearWeekDayScheduleCommand(byte weekDayIndex, ushort userIndex)
        {
            WeekDayIndex = weekDayIndex;
            UserIndex = userIndex;
        }

        public byte WeekDayIndex { get; set; }
        public ushort UserIndex { get; set; }
    }
}
