using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.ColorControl
{
    /// <summary>
    /// Only the direction of hue change is carried here. Speed and range are set by other fields.
    /// </summary>
    public enum ColorLoopDirectionEnum : byte
    {
        /// <summary>
        /// Decrement the hue in the color loop
        /// </summary>
        [Description("Decrement the hue in the color loop")]
        DecrementHue = 0x00,

        /// <summary>
        /// Increment the hue in the color loop
        /// </summary>
        [Description("Increment the hue in the color loop")]
        IncrementHue = 0x01,
    }
}
