/*
 * Receives a transfer anchor reply from JSON, holding only the status enum read from the key
 * statusCode.
 */
using Newtonsoft.Json;
using RenriLia.Matter.Models.Enums.JointFabricPKI;

namespace RenriLia.Matter.Models.Commands.JointFabricPKI.Response
{
	public class TransferAnchorResponseCommand
	{
		[JsonProperty("statusCode")]
		public TransferAnchorResponseStatusEnum StatusCode { get; set; }
	}
}
