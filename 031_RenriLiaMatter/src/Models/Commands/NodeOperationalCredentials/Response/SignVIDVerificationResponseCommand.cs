/*
 * Response model holding the fabric index, fabric binding version and signature string, read from
 * the matching camel-case JSON keys.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.NodeOperationalCredentials.Response
{
    public class SignVIDVerificationResponseCommand
    {
        [JsonProperty("fabricIndex")]
        public byte FabricIndex { get; set; }
        [JsonProperty("fabricBindingVersion")]
        public byte FabricBindingVersion { get; set; }
        [JsonProperty("signature")]
        public string Signature { get; set; } = string.Empty;
    }
}
