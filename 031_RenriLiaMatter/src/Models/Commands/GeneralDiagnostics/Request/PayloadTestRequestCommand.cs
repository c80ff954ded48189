/*
 * Holds a payload test request whose primary constructor parameters seed the key string, one byte
 * value and a 16-bit count.
 */
using System;

namespace RenriLia.Matter.Models.Commands.GeneralDiagnostics.Request
{
	public class PayloadTestRequestCommand(string enableKey, byte value, UInt16 count)
	{
		public string EnableKey { get; set; } = enableKey;
		public byte Value { get; set; } = value;
		public UInt16 Count { get; set; } = count;
	}
}
