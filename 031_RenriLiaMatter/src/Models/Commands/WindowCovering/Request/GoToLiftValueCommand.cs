/*
 * Carries a single 16-bit lift value for a go-to-lift-value request.
 */
namespace RenriLia.Matter.Models.Commands.WindowCovering.Request;

public class GoToLiftValueCommand
{
    public GoToLiftValueCommand(ushort liftValue)
    {
        LiftValue = liftValue;
    }
    public ushort LiftValue { get; set; }
}
