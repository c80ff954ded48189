/*
 * Holds an identify request with one unsigned 16-bit identify time set by the constructor.
 */
using RenriLia.Matter.Models.Enums.Identify;

namespace RenriLia.Matter.Models.Commands.Identify.Request
{
	public class IdentifyCommand
	{
		public IdentifyCommand(ushort identifyTime)
		{
			IdentifyTime = identifyTime;
		}

		public ushort IdentifyTime { get; set; }
	}
}
