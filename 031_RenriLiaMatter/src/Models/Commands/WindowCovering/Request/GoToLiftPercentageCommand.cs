/*
 * Carries a go-to-lift-percentage request with a nullable byte percentage and a 100ths value.
 */
namespace RenriLia.Matter.Models.Commands.WindowCovering.Request;

public class GoToLiftPercentageCommand
{
    public GoToLiftPercentageCommand(byte? liftPercentageValue, ushort liftPercent100ThsValue)
    {
        LiftPercentageValue = liftPercentageValue;
        LiftPercent100thsValue = liftPercent100ThsValue;
    }
    public byte? LiftPercentageValue { get; set; }
    /// <summary>
    /// Get-only, so this value can be set only in the constructor, unlike the percentage above.
    /// </summary>
    public ushort LiftPercent100thsValue { get; }
}
