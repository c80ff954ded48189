/*
 * Holds a select-areas reply as a typed status and a text, both set through the constructor and
 * carrying no JSON key attributes.
 */
using RenriLia.Matter.Models.Enums.ServiceArea;

namespace RenriLia.Matter.Models.Commands.ServiceArea.Response;

public class SelectAreasResponseCommand
{
    public SelectAreasResponseCommand(SelectedAreasStatus status, string statusText)
    {
        Status = status;
        StatusText = statusText;
    }

    public SelectedAreasStatus Status { get; set; }
    public string StatusText { get; set; }
}
