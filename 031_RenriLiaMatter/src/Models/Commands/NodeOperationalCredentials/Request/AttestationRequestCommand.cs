/*
 * Request model carrying the attestation nonce as a single string set by the constructor.
 */
namespace RenriLia.Matter.Models.Commands.NodeOperationalCredentials.Request
{
    public class AttestationRequestCommand
    {
        public AttestationRequestCommand(string attestationNonce)
        {
            AttestationNonce = attestationNonce;
        }

        /// <summary>
        /// Octstr.
        /// </summary>
        public string AttestationNonce { get; set; }
    }
}
