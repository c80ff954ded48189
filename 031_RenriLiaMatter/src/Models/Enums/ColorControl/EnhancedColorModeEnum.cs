using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.ColorControl
{
    /// <summary>
    /// This describes the color mode of the device at any point in time.
    /// The enhanced hue and saturation color mode has different underlying attributes from the color mode.
    /// If a device has the enhanced hue and saturation color mode, that means that the device supports
    /// the EnhancedCurrentHue attribute.
    /// </summary>
    public enum EnhancedColorModeEnum : byte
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

        /// <summary>
        /// Enhanced hue and saturation
        /// </summary>
        [Description("Enhanced Hue and Saturation")]
        EnhancedCurrentHueAndCurrentSaturation = 0x03,
    }
}
