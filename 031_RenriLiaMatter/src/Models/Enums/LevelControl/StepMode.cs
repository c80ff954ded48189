using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.LevelControl
{
    /// <summary>
    /// Same codes as MoveMode in this namespace: Up is 0x00 and Down is 0x01.
    /// </summary>
    public enum StepMode : byte
    {
        /// <summary>
        /// Step upwards
        /// </summary>
        [Description("Step upwards")]
        Up = 0x00,

        /// <summary>
        /// Step downwards
        /// </summary>
        [Description("Step downwards")]
        Down = 0x01,
    }
}
