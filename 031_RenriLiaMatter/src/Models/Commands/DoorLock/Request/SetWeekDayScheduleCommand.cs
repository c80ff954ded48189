/*
 * Describes a user's weekly schedule entry: the days it covers, given as a DaysMaskBitmap, plus a
 * start and an end time, each split into separate hour and minute bytes.
 */
using RenriLia.Matter.Models.Bitmaps.DoorLock;

namespace RenriLia.Matter.Models.Commands.DoorLock.Request
{
    public class SetWeekDayScheduleCommand
    {
        public SetWeekDayScheduleCommand(byte weekDayIndex, ushort userIndex, DaysMaskBitmap daysMask, byte startHour, byte startMinute, byte endHour, byte endMinute)
        {
            WeekDayIndex = weekDayIndex;
            UserIndex = userIndex;
            DaysMask = daysMask;
            // The hours and minutes are independent bytes with no range check, so values such as
            // 25 or 61 are kept as given.
            StartHour = startHour;
            StartMinute = startMinute;
            EndHour = endHour;
            EndMinute = endMinute;
        }

        public byte WeekDayIndex { get; set; }
        public ushort UserIndex { get; set; }
        public DaysMaskBitmap DaysMask { get; set; }
        public byte StartHour { get; set; }
        public byte StartMinute { get; set; }
        public byte EndHour { get; set; }
        public byte EndMinute { get; set; }
    }
}
