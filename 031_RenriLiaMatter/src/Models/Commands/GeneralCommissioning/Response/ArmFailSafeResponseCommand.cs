/*
 * Receives an arm fail-safe reply from JSON: an error code enum under errorCode and debug text
 * that defaults to an empty string.
 */
using Newtonsoft.Json;
using RenriLia.Matter.Models.Enums.GeneralCommissioning;

namespace RenriLia.Matter.Models.Commands.GeneralCommissioning.Response
{
	public class ArmFailSafeResponseCommand
	{
		[JsonProperty("errorCode")]
		public CommissioningErrorEnum ErrorCode { get; set; }
		[JsonProperty("debugText")]
		public string DebugText { get; set; } = string.Empty;

	}
}
