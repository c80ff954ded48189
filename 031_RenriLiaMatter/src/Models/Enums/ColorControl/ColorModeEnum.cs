using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.ColorControl
{
    /// <summary>
    /// Same codes as the first three members of EnhancedColorModeEnum, so a value can be cast
    /// between the two only while it stays below 0x03.
    /// </summary>
    public enum ColorModeEnum : byte
    {
        /// <summary>
        /// Hue and saturation
        /// </summary>
        [Description("Hue and Saturation")]
        CurrentHueAndCurrentSaturation = 0x00,

        /// <summary>
        /// XY
        /// </summary>
        [Description("XY")]
        CurrentXAndCurrentY = 0x01,

        /// <summary>
        /// Color temperature
        /// </summary>
        [Description("Color Temperature")]
        ColorTemperatureMireds = 0x02,
    }
}
