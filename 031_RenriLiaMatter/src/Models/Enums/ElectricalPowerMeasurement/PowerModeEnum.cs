using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.ElectricalPowerMeasurement
{
    /// <summary>
    /// Unknown is 0x00, so an unset value reads as Unknown rather than DC.
    /// </summary>
    public enum PowerModeEnum : byte
    {
        /// <summary>
        /// Unknown
        /// </summary>
        [Description("Unknown")]
        Unknown = 0x00,

        /// <summary>
        /// DC
        /// </summary>
        [Description("DC")]
        DC = 0x01,

        /// <summary>
        /// AC
        /// </summary>
        [Description("AC")]
        AC = 0x02,
    }
}
