/*
 * Carries the operational dataset string for adding a network to the directory.
 */
namespace RenriLia.Matter.Models.Commands.ThreadNetworkDirectory.Request;

public class AddNetworkCommand
{
    public AddNetworkCommand(string operationalDataset)
    {
        OperationalDataset = operationalDataset;
    }

    public string OperationalDataset { get; set; }
}
