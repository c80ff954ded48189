/*
 * Receives the acknowledgement reply from JSON, carrying only an error code read from the
 * errorCode key.
 */
using Newtonsoft.Json;
using RenriLia.Matter.Models.Enums.GeneralCommissioning;

namespace RenriLia.Matter.Models.Commands.GeneralCommissioning.Response
{
	public class SetTCAcknowledgementsResponseCommand
	{
		[JsonProperty("errorCode")]
		public CommissioningErrorEnum ErrorCode { get; set; }

	}
}
