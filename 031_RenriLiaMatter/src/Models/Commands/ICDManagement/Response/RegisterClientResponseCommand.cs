/*
 * Receives the registration reply, reading a 32-bit counter from the JSON key iCDCounter.
 */
using Newtonsoft.Json;
using System;

namespace RenriLia.Matter.Models.Commands.ICDManagement.Response
{
	public class RegisterClientResponseCommand
	{
		[JsonProperty("iCDCounter")]
		public UInt32 ICDCounter { get; set; }
	}
}
