/*
 * Holds one week-day schedule entry from a door lock: an index, a user, a status, a days bitmap,
 * and start and end times split into hour and minute bytes.
 */
using RenriLia.Matter.Models.Bitmaps.DoorLock;
using RenriLia.Matter.Models.Enums.TimeSync;
using System;

namespace RenriLia.Matter.Models.Commands.DoorLock.Response
{
	public class GetWeekDayScheduleResponseCommand
	{
		public GetWeekDayScheduleResponseCommand(byte weekDayIndex, UInt16 userIndex, StatusCodeEnum status, DaysMaskBitmap daysMask, byte startHour, byte startMinute, byte endHour, byte endMinute)
		{
			WeekDayIndex = weekDayIndex;
			UserIndex = userIndex;
			Status = status;
			DaysMask = daysMask;
			// The constructor keeps the byte values as given, with no range check. For example, a
			// start of 7:30 arrives as StartHour 7 and StartMinute 30.
			StartHour = startHour;
			StartMinute = startMinute;
			EndHour = endHour;
			EndMinute = endMinute;
		}

		public byte WeekDayIndex { get; set; }
		public UInt16 UserIndex { get; set; }
		public StatusCodeEnum Status { get; set; }
		public DaysMaskBitmap DaysMask { get; set; }
		public byte StartHour { get; set; }
		public byte StartMinute { get; set; }
		public byte EndHour { get; set; }
		public byte EndMinute { get; set; }
	}
}
