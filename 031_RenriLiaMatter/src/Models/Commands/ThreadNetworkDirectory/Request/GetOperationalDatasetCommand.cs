/*
 * Carries an ExtendedPanID string identifying the network whose operational dataset is requested.
 */
namespace RenriLia.Matter.Models.Commands.ThreadNetworkDirectory.Request;

public class GetOperationalDatasetCommand
{
    public GetOperationalDatasetCommand(string extendedPanID)
    {
        ExtendedPanID = extendedPanID;
    }

    public string ExtendedPanID { get; set; }
}
