/*
 * Holds a fail-safe arming request: an expiry in seconds as a UInt16 and a 64-bit breadcrumb
 * value.
 */
using System;

namespace RenriLia.Matter.Models.Commands.GeneralCommissioning.Request
{
	public class ArmFailSafeCommand(UInt16 expiryLengthSeconds, ulong breadcrumb)
	{
		public UInt16 ExpiryLengthSeconds { get; set; } = expiryLengthSeconds;
		public ulong Breadcrumb { get; set; } = breadcrumb;
	}
}
