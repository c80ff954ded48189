/*
 * Carries the list of area identifiers to select, held by reference as passed in.
 */
namespace RenriLia.Matter.Models.Commands.ServiceArea.Request;

public class SelectedAreasCommand
{
    public SelectedAreasCommand(List<uint> newAreas)
    {
        NewAreas = newAreas;
    }

    public List<uint> NewAreas { get; set; }
}
