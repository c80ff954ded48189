/*
 * Carries the DefaultNTP string for a set-default-NTP request.
 */
namespace RenriLia.Matter.Models.Commands.TimeSync.Request;

public class SetDefaultNTPCommand
{
    public SetDefaultNTPCommand(string defaultNTP)
    {
        DefaultNTP = defaultNTP;
    }

    public string DefaultNTP { get; set; }
}
