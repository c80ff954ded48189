/*
 * Request model for cooking parameters, made of mode, time, power, watt setting and whether to
 * start afterward.
 */
namespace RenriLia.Matter.Models.Commands.MicrowaveOvenControl
{
    public class SetCookingParametersCommand
    {
        public SetCookingParametersCommand(byte cookMode, uint cookTime, byte powerSetting, byte wattSettingIndex, bool startAfterSetting)
        {
            CookMode = cookMode;
            CookTime = cookTime;
            PowerSetting = powerSetting;
            // The wattSettingIndex argument lands in the WattSetting property, so callers pass an
            // index under that parameter name.
            WattSetting = wattSettingIndex;
            StartAfterSetting = startAfterSetting;
        }

        public byte CookMode { get; set; }
        public uint CookTime { get; set; }
        public byte PowerSetting { get; set; }
        public byte WattSetting { get; set; }
        public bool StartAfterSetting { get; set; }
    }
}
