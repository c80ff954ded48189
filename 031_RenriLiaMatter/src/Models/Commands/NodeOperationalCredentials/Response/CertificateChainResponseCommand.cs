/*
 * Response model with one certificate string from the JSON key certificate, which stays empty
 * until set.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.NodeOperationalCredentials.Response
{
    public class CertificateChainResponseCommand
    {
        /// <summary>
        /// Octstr.
        /// </summary>
        [JsonProperty("certificate")]
        public string Certificate { get; set; } = string.Empty;
    }
}
