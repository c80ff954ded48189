/*
 * Receives a signing reply from JSON: a status enum under statusCode and the ICAC string under
 * icac, which defaults to empty.
 */
using Newtonsoft.Json;
using RenriLia.Matter.Models.Enums.JointFabricPKI;

namespace RenriLia.Matter.Models.Commands.JointFabricPKI.Response
{
	public class ICACSRResponseCommand
	{
		[JsonProperty("statusCode")]
		public ICACSigningRequestStatusEnum StatusCode { get; set; }
		[JsonProperty("icac")]
		public string ICAC { get; set; } = string.Empty;

	}
}
