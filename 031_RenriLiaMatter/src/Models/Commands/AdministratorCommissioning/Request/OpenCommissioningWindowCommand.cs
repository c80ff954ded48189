/*
 * Holds the parameters for opening a commissioning window: timeout, PAKE passcode verifier,
 * discriminator, iteration count and salt, each copied from the matching constructor argument.
 */
using RenriLia.Matter.Models.Enums.AdministratorCommissioning;

namespace RenriLia.Matter.Models.Commands.AdministratorCommissioning.Request
{
    public class OpenCommissioningWindowCommand
    {
        public OpenCommissioningWindowCommand(
            ushort commissioningTimeout,
            string pAkePasscodeVerifier,
            ushort discriminator,
            uint iterations,
            string salt)
        {
            CommissioningTimeout = commissioningTimeout;
            // The parameter is spelled pAkePasscodeVerifier but fills PAKEPasscodeVerifier;
            // verifier and salt are kept as strings exactly as the caller supplies them.
            PAKEPasscodeVerifier = pAkePasscodeVerifier;
            Discriminator = discriminator;
            Iterations = iterations;
            Salt = salt;
        }

        public ushort CommissioningTimeout { get; set; }
        public string PAKEPasscodeVerifier { get; set; }
        public ushort Discriminator { get; set; }
        public uint Iterations { get; set; }
        public string Salt { get; set; }
    }
}
