/*
 * Carries an open request: an optional duration, null when omitted, and a target level byte (0 to
 * 255).
 */
namespace RenriLia.Matter.Models.Commands.ValveConfigurationAndControlCluster;

public class OpenCommand
{
    public OpenCommand(uint? openDuration, byte targetLevel)
    {
        OpenDuration = openDuration;
        TargetLevel = targetLevel;
    }

    public uint? OpenDuration { get; set; }
    public byte TargetLevel { get; set; }
}
