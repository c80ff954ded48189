using System;
using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.Identify
{
    /// <summary>
    /// Marked Serializable. Changing a member's value changes the stored and sent data.
    /// </summary>
    [Serializable]
    public enum IdentifyType : byte
    {
        /// <summary>
        /// None
        /// </summary>
        [Description("None")]
        None = 0x00,

        /// <summary>
        /// Light output
        /// </summary>
        [Description("Light output")]
        LightOutput = 0x01,

        /// <summary>
        /// Visible Indicator
        /// </summary>
        [Description("Visible Indicator")]
        VisibleIndicator = 0x02,

        /// <summary>
        /// Audible beeps
        /// </summary>
        [Description("Audible beeps")]
        AudibleBeep = 0x03,

        /// <summary>
        /// Display screen
        /// </summary>
        [Description("Display screen")]
        Display = 0x04,

        /// <summary>
        /// Actuator
        /// </summary>
        [Description("Actuator")]
        Actuator = 0x05,
    }
}
