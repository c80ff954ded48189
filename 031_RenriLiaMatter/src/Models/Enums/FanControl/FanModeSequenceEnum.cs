/*
 * Byte codes for which fan modes a fan offers, each spelled out as a slash-separated list in its
 * Description attribute. Every sequence begins with Off. Codes 2 to 4 add Auto, only codes 0 and 2
 * include Medium (written Med), and codes 4 and 5 also leave out Low. For example, code 3 reads
 * Off/Low/High/Auto.
 */
using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.FanControl
{
    public enum FanModeSequenceEnum : byte
    {
        /// <summary>
        /// Off/Low/Medium/High
        /// </summary>
        [Description("Off/Low/Med/High")]
        OffLowMedHigh = 0x00,

        /// <summary>
        /// Off/Low/High
        /// </summary>
        [Description("Off/Low/High")]
        OffLowHigh = 0x01,

        /// <summary>
        /// Off/Low/Medium/High/Auto
        /// </summary>
        [Description("Off/Low/Med/High/Auto")]
        OffLowMedHighAuto = 0x02,

        /// <summary>
        /// Off/Low/High/Auto
        /// </summary>
        [Description("Off/Low/High/Auto")]
        OffLowHighAuto = 0x03,

        /// <summary>
        /// Off/High/Auto
        /// </summary>
        [Description("Off/High/Auto")]
        OffHighAuto = 0x04,

        /// <summary>
        /// Off/High
        /// </summary>
        [Description("Off/High")]
        OffHigh = 0x05,
    }
}
