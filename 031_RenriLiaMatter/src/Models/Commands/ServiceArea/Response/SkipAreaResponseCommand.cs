/*
 * Holds a skip-area reply as a typed status and a text, both set through the constructor and
 * carrying no JSON key attributes.
 */
using RenriLia.Matter.Models.Enums.ServiceArea;

namespace RenriLia.Matter.Models.Commands.ServiceArea.Response;

public class SkipAreaResponseCommand
{
    public SkipAreaResponseCommand(SkipAreaStatus status, string statusText)
    {
        Status = status;
        StatusText = statusText;
    }

    public SkipAreaStatus Status { get; set; }
    public string StatusText { get; set; }
}
