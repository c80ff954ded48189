/*
 * Carries a single 16-bit tilt value for a go-to-tilt-value request.
 */
namespace RenriLia.Matter.Models.Commands.WindowCovering.Request;

public class GoToTiltValueCommand
{

    public GoToTiltValueCommand(ushort tiltValue)
    {
        TiltValue = tiltValue;
    }

    public ushort TiltValue { get; set; }
}
