/*
 * Carries one area identifier, a uint, for a skip-area request.
 */
namespace RenriLia.Matter.Models.Commands.ServiceArea.Request;

public class SkipAreaCommand
{
    public SkipAreaCommand(uint skippedArea)
    {
        SkippedArea = skippedArea;
    }

    public uint SkippedArea { get; set; }
}
