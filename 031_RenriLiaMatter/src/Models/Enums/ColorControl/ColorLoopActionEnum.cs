using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.ColorControl
{
    /// <summary>
    /// Values 0x01 and 0x02 both start the loop and differ only in where the starting hue is taken
    /// from.
    /// </summary>
    public enum ColorLoopActionEnum : byte
    {
        /// <summary>
        /// De-activate the color loop
        /// </summary>
        [Description("De-activate the color loop")]
        Deactivate = 0x00,

        /// <summary>
        /// Activate the color loop from the value in the ColorLoopStartEnhancedHue field
        /// </summary>
        [Description("Activate the color loop from the value in the ColorLoopStartEnhancedHue field")]
        ActivateFromColorLoopStartEnhancedHue = 0x01,

        /// <summary>
        /// Activate the color loop from the current value of the EnhancedCurrentHue attribute
        /// </summary>
        [Description("Activate the color loop from the value of the EnhancedCurrentHue attribute")]
        ActivateFromEnhancedCurrentHue = 0x02,
    }
}
