/*
 * Carries one holiday schedule entry from a door lock: an index, a status, start and end times as
 * unsigned 32-bit values, and an operating mode, each stored unchanged from the constructor.
 */
using RenriLia.Matter.Models.Enums.DoorLock;
using RenriLia.Matter.Models.Enums.TimeSync;
using StatusCodeEnum = RenriLia.Matter.Models.Enums.TimeSync.StatusCodeEnum;

namespace RenriLia.Matter.Models.Commands.DoorLock.Response
{
	public class GetHolidayScheduleResponseCommand
	{
		public GetHolidayScheduleResponseCommand(byte holidayIndex, StatusCodeEnum status, uint localStartTime, uint localEndTime, OperatingModeEnum operatingMode)
		{
			HolidayIndex = holidayIndex;
			Status = status;
			LocalStartTime = localStartTime;
			LocalEndTime = localEndTime;
			OperatingMode = operatingMode;
		}

		public byte HolidayIndex { get; set; }
		public StatusCodeEnum Status { get; set; }
		public uint LocalStartTime { get; set; }
		public uint LocalEndTime { get; set; }
		public OperatingModeEnum OperatingMode { get; set; }
	}
}
