/*
 * Carries a single 16-bit commissioning timeout for opening a basic commissioning window, so the
 * timeout ranges from 0 to 65535.
 */
namespace RenriLia.Matter.Models.Commands.AdministratorCommissioning.Request
{
    public class OpenBasicCommissioningWindowCommand
    {
        public OpenBasicCommissioningWindowCommand(
            ushort commissioningTimeout)
        {
            CommissioningTimeout = commissioningTimeout;
        }

        public ushort CommissioningTimeout { get; set; }
    }
}
