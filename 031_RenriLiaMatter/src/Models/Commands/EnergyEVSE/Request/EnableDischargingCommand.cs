/*
 * Builds a discharge enable request whose primary constructor parameters seed both properties; the
 * end time may be null.
 */
using System;

namespace RenriLia.Matter.Models.Commands.EnergyEVSE.Request
{
	public class EnableDischargingCommand(UInt32? dischargingEnabledUntil, Int64 maximumDischargeCurrent)
	{
		public uint? DischargingEnabledUntil { get; set; } = dischargingEnabledUntil;
		public long MaximumDischargeCurrent { get; set; } = maximumDischargeCurrent;
	}
}
