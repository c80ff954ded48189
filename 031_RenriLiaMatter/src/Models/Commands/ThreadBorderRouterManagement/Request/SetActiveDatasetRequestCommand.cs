/*
 * Carries a set-active-dataset request: the dataset as a string and a 64-bit breadcrumb value,
 * both given to the constructor.
 */
namespace RenriLia.Matter.Models.Commands.ThreadBorderRouterManagement.Request;

public class SetActiveDatasetRequestCommand
{
    public SetActiveDatasetRequestCommand(string activeDataset, ulong breadcrumb)
    {
        ActiveDataset = activeDataset;
        Breadcrumb = breadcrumb;
    }

    public string ActiveDataset { get; set; }
    public ulong Breadcrumb { get; set; }
}
