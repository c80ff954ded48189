/*
 * Holds a reply about a year day schedule: the schedule index and user index it answers for, a
 * status, and the local start and end times as uints. The constructor sets all five values, and
 * each one stays settable afterwards.
 */
using RenriLia.Matter.Models.Enums.TimeSync;

namespace RenriLia.Matter.Models.Commands.DoorLock.Response
{
    public class GetYearDayScheduleResponseCommand
    {
        public GetYearDayScheduleResponseCommand(byte yearDayIndex, ushort userIndex, StatusCodeEnum status, uint localStartTime, uint localEndTime)
        {
            YearDayIndex = yearDayIndex;
            UserIndex = userIndex;
            Status = status;
            LocalStartTime = localStartTime;
            LocalEndTime = localEndTime;
        }

        public byte YearDayIndex { get; set; }
        public ushort UserIndex { get; set; }
        public StatusCodeEnum Status { get; set; }
        public uint LocalStartTime { get; set; }
        public uint LocalEndTime { get; set; }
    }
}
