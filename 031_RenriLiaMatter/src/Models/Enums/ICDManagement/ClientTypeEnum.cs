using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.ICDManagement
{
    /// <summary>
    /// The Description text repeats the summary so it can be shown to users as is.
    /// </summary>
    public enum ClientTypeEnum : byte
    {
        /// <summary>
        /// The client is typically resident, always-on, fixed infrastructure in the home
        /// </summary>
        [Description("The client is typically resident, always-on, fixed infrastructure in the home")]
        Permanent = 0x00,

        /// <summary>
        /// The client is mobile or non-resident or not always-on and may not always be available in the home
        /// </summary>
        [Description("The client is mobile or non-resident or not always-on and may not always be available in the home")]
        Ephemeral = 0x01,
    }
}
