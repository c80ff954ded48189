/*
 * Requests one holiday schedule by its byte index, which limits the index to 0 to 255.
 */
namespace RenriLia.Matter.Models.Commands.DoorLock.Request
{
    public class GetHolidayScheduleCommand
    {
        public GetHolidayScheduleCommand(byte holidayIndex)
        {
            HolidayIndex = holidayIndex;
        }

        public byte HolidayIndex { get; set; }
    }
}
