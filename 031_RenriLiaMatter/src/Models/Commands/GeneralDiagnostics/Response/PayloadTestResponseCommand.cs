/*
 * Receives the test payload as a string from the JSON key payload, defaulting to empty.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.GeneralDiagnostics.Response
{
	public class PayloadTestResponseCommand
	{
		[JsonProperty("payload")]
		public string Payload { get; set; } = string.Empty;
	}
}
