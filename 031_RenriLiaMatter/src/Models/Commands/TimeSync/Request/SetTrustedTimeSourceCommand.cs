/*
 * Carries a single FabricScopedTrustedTimeSourceStruct value for a set-trusted-time-source
 * request, given through the constructor.
 */
using RenriLia.Matter.Models.Structs.TimeSync;

namespace RenriLia.Matter.Models.Commands.TimeSync.Request;

public class SetTrustedTimeSourceCommand
{
    public SetTrustedTimeSourceCommand(FabricScopedTrustedTimeSourceStruct trustedTimeSource)
    {
        TrustedTimeSource = trustedTimeSource;
    }

    public FabricScopedTrustedTimeSourceStruct TrustedTimeSource { get; set; }
}
