/*
 * Carries a pending dataset, as a string, for a set-pending-dataset request.
 */
namespace RenriLia.Matter.Models.Commands.ThreadBorderRouterManagement.Request;

public class SetPendingDatasetRequestCommand
{
    public SetPendingDatasetRequestCommand(string pendingDataset)
    {
        PendingDataset = pendingDataset;
    }

    public string PendingDataset { get; set; }
}
