/*
 * Response model for attestation data, filled by Newtonsoft.Json from the keys attestationElements
 * and attestationSignature.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.NodeOperationalCredentials.Response
{
    public class AttestationResponseCommand
    {
        /// <summary>
        /// Both strings start empty, so keys missing from the JSON leave empty strings rather than
        /// null.
        /// </summary>
        public AttestationResponseCommand()
        {
            AttestationElements = string.Empty;
            AttestationSignature= string.Empty;
        }

        /// <summary>
        /// Octstr.
        /// </summary>
        [JsonProperty("attestationElements")]
        public string AttestationElements { get; set; }
        /// <summary>
        /// Octstr.
        /// </summary>
        [JsonProperty("attestationSignature")]
        public string AttestationSignature { get; set; }
    }
}
