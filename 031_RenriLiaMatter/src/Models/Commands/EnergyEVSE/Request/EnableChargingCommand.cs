/*
 * Builds an EV charging enable request from a primary constructor. Each parameter seeds one
 * property, and a null end time stays null.
 */
using System;

namespace RenriLia.Matter.Models.Commands.EnergyEVSE.Request
{
	public class EnableChargingCommand(UInt32? chargingEnabledUntil, Int64 minimumChargeCurrent, Int64 maximumChargeCurrent)
	{
		public UInt32? ChargingEnabledUntil { get; set; } = chargingEnabledUntil;
		public long MinimumChargeCurrent { get; set; } = minimumChargeCurrent;
		public long MaximumChargeCurrent { get; set; } = maximumChargeCurrent;
	}
}
