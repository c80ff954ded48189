/*
 * Carries a navigation request: a target as a single byte (0 to 255) and an accompanying data
 * string.
 */
namespace RenriLia.Matter.Models.Commands.TargetNavigator.Request;

public class NavigateTargetCommand
{
    public NavigateTargetCommand(byte target, string data)
    {
        Target = target;
        Data = data;
    }

    public byte Target { get; set; }
    public string Data { get; set; }
}
