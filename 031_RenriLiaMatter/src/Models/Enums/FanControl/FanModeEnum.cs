using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.FanControl
{
    /// <summary>
    /// On and Auto come after High, so values above 0x03 are not speeds.
    /// </summary>
    public enum FanModeEnum : byte
    {
        /// <summary>
        /// Off
        /// </summary>
        [Description("Off")]
        Off = 0x00,

        /// <summary>
        /// Low
        /// </summary>
        [Description("Low")]
        Low = 0x01,

        /// <summary>
        /// Medium
        /// </summary>
        [Description("Medium")]
        Medium = 0x02,

        /// <summary>
        /// High
        /// </summary>
        [Description("High")]
        High = 0x03,

        /// <summary>
        /// On
        /// </summary>
        [Description("On")]
        On = 0x04,

        /// <summary>
        /// Auto
        /// </summary>
        [Description("Auto")]
        Auto = 0x05,

        /// <summary>
        /// Smart
        /// </summary>
        [Description("Smart")]
        Smart = 0x06,
    }
}
