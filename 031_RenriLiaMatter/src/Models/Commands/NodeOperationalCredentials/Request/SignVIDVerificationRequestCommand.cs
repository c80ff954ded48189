/*
 * Request model pairing a byte fabric index with a client challenge string for a VID verification
 * signing request; both values come from the constructor.
 */
namespace RenriLia.Matter.Models.Commands.NodeOperationalCredentials.Request
{
    public class SignVIDVerificationRequestCommand
    {
        public SignVIDVerificationRequestCommand(byte fabricIndex, string clientChallenge)
        {
            FabricIndex = fabricIndex;
            ClientChallenge = clientChallenge;
        }
        /// <summary>
        /// Uint8
        /// </summary>
        public byte FabricIndex { get; set; }
        /// <summary>
        /// Octstr
        /// </summary>
        public string ClientChallenge { get; set; }
    }
}
