/*
 * Describes one holiday schedule: a byte index, a local start time and a local end time as uints,
 * and the operating mode during that span.
 */
using RenriLia.Matter.Models.Enums.DoorLock;

namespace RenriLia.Matter.Models.Commands.DoorLock.Request
{
    public class SetHolidayScheduleCommand
    {
        public SetHolidayScheduleCommand(byte holidayIndex, uint localStartTime, uint localEndTime, OperatingModeEnum operatingMode)
        {
            HolidayIndex = holidayIndex;
            // Nothing here relates the two times, so an end earlier than the start is stored as
            // given.
            LocalStartTime = localStartTime;
            LocalEndTime = localEndTime;
            OperatingMode = operatingMode;
        }

        public byte HolidayIndex { get; set; }
        public uint LocalStartTime { get; set; }
        public uint LocalEndTime { get; set; }
        public OperatingModeEnum OperatingMode { get; set; }
    }
}
