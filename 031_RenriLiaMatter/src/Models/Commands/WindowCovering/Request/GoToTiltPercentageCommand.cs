/*
 * Carries a go-to-tilt-percentage request: a nullable byte percentage and a ushort 100ths value,
 * both settable after construction.
 */
namespace RenriLia.Matter.Models.Commands.WindowCovering.Request;

public class GoToTiltPercentageCommand
{

    public GoToTiltPercentageCommand(byte? tiltPercentageValue, ushort tiltPercent100ThsValue)
    {
        TiltPercentageValue = tiltPercentageValue;
        TiltPercent100thsValue = tiltPercent100ThsValue;
    }

    public byte? TiltPercentageValue { get; set; }
    public ushort TiltPercent100thsValue { get; set; }
}
