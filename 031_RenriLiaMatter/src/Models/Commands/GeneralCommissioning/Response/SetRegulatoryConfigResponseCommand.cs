/*
 * Receives the regulatory config reply from JSON: an error code enum and debug text that defaults
 * to empty rather than null.
 */
using RenriLia.Matter.Models.Enums.GeneralCommissioning;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.GeneralCommissioning.Response
{
	public class SetRegulatoryConfigResponseCommand
	{
		[JsonProperty("errorCode")]
		public CommissioningErrorEnum ErrorCode { get; set; }
		[JsonProperty("debugText")]
		public string DebugText { get; set; } = string.Empty;

	}
}
