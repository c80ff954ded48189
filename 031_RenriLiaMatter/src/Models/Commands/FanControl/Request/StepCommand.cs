/*
 * Describes one fan speed step request: a direction plus the Wrap and LowestOff flags, all stored
 * as given by the constructor.
 */
using RenriLia.Matter.Models.Enums.FanControl;

namespace RenriLia.Matter.Models.Commands.FanControl.Request
{
	public class StepCommand
	{
		public StepCommand(StepDirectionEnum direction, bool wrap, bool lowestOff)
		{
			Direction = direction;
			Wrap = wrap;
			LowestOff = lowestOff;
		}

		public StepDirectionEnum Direction { get; set; }
		public bool Wrap { get; set; }
		public bool LowestOff { get; set; }
	}
}
