/*
 * Response model mapping the JSON keys nOCSRElements and attestationSignature.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.NodeOperationalCredentials.Response
{
    public class CSRResponseCommand
    {
        /// <summary>
        /// The constructor sets both strings to empty, so an absent key leaves an empty string.
        /// </summary>
        public CSRResponseCommand()
        {
            NOCSRElements= string.Empty;
            AttestationSignature= string.Empty;       
        }

        /// <summary>
        /// Octstr.
        /// </summary>
        [JsonProperty("nOCSRElements")]
        public string NOCSRElements { get; set; }
        /// <summary>
        /// Octstr.
        /// </summary>
        [JsonProperty("attestationSignature")]
        public string AttestationSignature { get; set; }
    }
}
