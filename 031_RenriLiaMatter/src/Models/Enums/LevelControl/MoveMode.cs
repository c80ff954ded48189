using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.LevelControl
{
    /// <summary>
    /// Up is 0x00 here but 0x01 in the colour MoveModeEnum, so the two cannot be cast to each
    /// other.
    /// </summary>
    public enum MoveMode : byte
    {
        /// <summary>
        /// Increase the level
        /// </summary>
        [Description("Increase the level")]
        Up = 0x00,

        /// <summary>
        /// Decrease the level
        /// </summary>
        [Description("Decrease the level")]
        Down = 0x01,
    }
}
