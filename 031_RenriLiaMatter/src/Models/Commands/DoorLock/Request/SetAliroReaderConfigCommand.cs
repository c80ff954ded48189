/*
 * Bundles four strings for a reader configuration request: a signing key, a verification key, a
 * group identifier and a group resolving key. The constructor assigns them in that order and does
 * not check their format or length.
 */
namespace RenriLia.Matter.Models.Commands.DoorLock.Request
{
    public class SetAliroReaderConfigCommand
    {
        public SetAliroReaderConfigCommand(string signingKey, string verificationKey, string groupIdentifier, string groupResolvingKey)
        {
            SigningKey = signingKey;
            VerificationKey = verificationKey;
            GroupIdentifier = groupIdentifier;
            GroupResolvingKey = groupResolvingKey;
        }

        public string SigningKey { get; set; }
        public string VerificationKey { get; set; }
        public string GroupIdentifier { get; set; }
        public string GroupResolvingKey { get; set; }
    }
}
