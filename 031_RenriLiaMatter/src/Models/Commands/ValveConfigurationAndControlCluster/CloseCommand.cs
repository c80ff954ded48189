/*
 * Carries a close request with a ValveStateEnum value, set through the constructor.
 */
using RenriLia.Matter.Models.Enums.ValveConfigurationAndControlCluster;

namespace RenriLia.Matter.Models.Commands.ValveConfigurationAndControlCluster;

public class CloseCommand
{
    public CloseCommand(ValveStateEnum state)
    {
        State = state;
    }

    public ValveStateEnum State { get; set; }
}
