/*
 * Carries an ExtendedPanID string identifying the network to remove.
 */
namespace RenriLia.Matter.Models.Commands.ThreadNetworkDirectory.Request;

public class RemoveNetworkCommand
{
    public RemoveNetworkCommand(string extendedPanID)
    {
        ExtendedPanID = extendedPanID;
    }

    public string ExtendedPanID { get; set; }
}
