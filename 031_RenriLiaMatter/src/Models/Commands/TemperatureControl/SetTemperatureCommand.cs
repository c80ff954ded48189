/*
 * Carries a set-temperature request in which either field may be null, so a caller can send a
 * temperature, a level, both or neither.
 */
namespace RenriLia.Matter.Models.Commands.TemperatureControl;

public class SetTemperatureCommand
{
    public SetTemperatureCommand(short? targetTemperature, byte? targetTemperatureLevel)
    {
        TargetTemperature = targetTemperature;
        TargetTemperatureLevel = targetTemperatureLevel;
    }

    public short? TargetTemperature { get; set; }
    public byte? TargetTemperatureLevel { get; set; }
}
