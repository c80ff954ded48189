/*
 * Carries a setpoint raise or lower request: a mode and a signed byte amount, ranging from -128 to
 * 127 so it can go negative.
 */
using RenriLia.Matter.Models.Enums.Thermostat;

namespace RenriLia.Matter.Models.Commands.Thermostat.Request;

public class SetpointRaiseLowerCommand
{
    public SetpointRaiseLowerCommand(SetpointRaiseLowerModeEnum mode, sbyte amount)
    {
        Mode = mode;
        Amount = amount;
    }

    public SetpointRaiseLowerModeEnum Mode { get; set; }
    public sbyte Amount { get; set; }
}
