using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.Identify
{
    /// <summary>
    /// Default is the only variant named, so other bytes have no label.
    /// </summary>
    public enum EffectVariant : byte
    {
        /// <summary>
        /// Indicates the default effect is used
        /// </summary>
        [Description("Indicates the default effect is used")]
        Default = 0x00,
    }
}
