/*
 * Carries the handle string of the preset to make active, given to the constructor.
 */
namespace RenriLia.Matter.Models.Commands.Thermostat.Request;

public class SetActivePresetRequestCommand
{
    public SetActivePresetRequestCommand(string presetHandle)
    {
        PresetHandle = presetHandle;
    }

    public string PresetHandle { get; set; } = null!;
}
