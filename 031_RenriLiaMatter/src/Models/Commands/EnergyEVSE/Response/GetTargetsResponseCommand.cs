/*
 * Receives charging target schedules from the JSON key chargingTargetSchedules. The list starts
 * empty, so it is non-null by default.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using RenriLia.Matter.Models.Structs.EnergyEVSE;

namespace RenriLia.Matter.Models.Commands.EnergyEVSE.Response
{
	public class GetTargetsResponseCommand
	{
		[JsonProperty("chargingTargetSchedules")]
		public List<ChargingTargetScheduleStruct> ChargingTargetSchedules { get; set; } = [];
	}
}
