/*
 * Wraps a list of charging target schedules for a set-targets request, keeping the caller's list
 * instance rather than a copy.
 */
using RenriLia.Matter.Models.Structs.EnergyEVSE;
using System.Collections.Generic;

namespace RenriLia.Matter.Models.Commands.EnergyEVSE.Request
{
	public class SetTargetsCommand(List<ChargingTargetScheduleStruct> chargingTargetSchedules)
	{
		public List<ChargingTargetScheduleStruct> ChargingTargetSchedules { get; set; } = chargingTargetSchedules;
	}
}
