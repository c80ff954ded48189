/*
 * Holds the requested stay-active duration as an unsigned 32-bit value.
 */
using System;

namespace RenriLia.Matter.Models.Commands.ICDManagement.Request
{
	public class StayActiveRequestCommand(UInt32 stayActiveDuration)
	{
		public uint StayActiveDuration { get; set; } = stayActiveDuration;
	}
}
