/*
 * Receives the stay-active reply, reading the promised duration from JSON as a 32-bit value.
 */
using Newtonsoft.Json;
using System;

namespace RenriLia.Matter.Models.Commands.ICDManagement.Response
{
	public class StayActiveResponseCommand
	{
		[JsonProperty("promisedActiveDuration")]
		public UInt32 PromisedActiveDuration { get; set; }
	}
}
