/*
 * Names the year day schedule to clear by two keys: a byte schedule index and the ushort index of
 * the user it belongs to.
 */
namespace RenriLia.Matter.Models.Commands.DoorLock.Request
{
    public class ClearYearDayScheduleCommand
    {
        public ClearYearDayScheduleCommand(byte yearDayIndex, ushort userIndex)
        {
            YearDayIndex = yearDayIndex;
            UserIndex = userIndex;
        }

        public byte YearDayIndex { get; set; }
        public ushort UserIndex { get; set; }
    }
}
