/*
 * Confirmation levels, with Description text written in camelCase, such as ackNeeded.
 */
using System.ComponentModel;

namespace SollaRex.Common.Enums
{
    public enum TwoFactorAuthEnum
    {
        [Description("None")]
        None,
        [Description("ackNeeded")]
        AckNeeded,
        [Description("pinNeeded")]
        PinNeeded
    }
}
