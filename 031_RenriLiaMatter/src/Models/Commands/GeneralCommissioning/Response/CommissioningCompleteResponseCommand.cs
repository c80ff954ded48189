/*
 * Receives the commissioning complete reply from JSON: an error code under errorCode and debug
 * text that starts as an empty string.
 */
using RenriLia.Matter.Models.Enums.GeneralCommissioning;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.GeneralCommissioning.Response
{
	public class CommissioningCompleteResponseCommand
	{
		[JsonProperty("errorCode")]
		public CommissioningErrorEnum ErrorCode { get; set; }
		[JsonProperty("debugText")]
		public string DebugText { get; set; } = string.Empty;

	}
}
