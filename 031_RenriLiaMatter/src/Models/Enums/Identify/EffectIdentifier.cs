using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.Identify
{
    /// <summary>
    /// 0x0B, 0xFE and 0xFF are spaced from the effects that play. FinishEffect and StopEffect end
    /// an effect rather than play one.
    /// </summary>
    public enum EffectIdentifier : byte
    {
        /// <summary>
        /// Stay Active Concurrent with an on/off cycle
        /// e.g., Light is turned on/off once
        /// </summary>
        [Description("e.g., Light is turned on/off once")]
        Blink = 0x00,

        /// <summary>
        /// Stay Active Concurrent with a smooth sine wave
        /// e.g., Light is turned on/off over 1 second and repeated 15 times
        /// </summary>
        [Description("e.g., Light is turned on/off over 1 second and repeated 15 times")]
        Breathe = 0x01,

        /// <summary>
        /// Stay Active Concurrent with a customized time1 - for example a “Fireplace” effect to be
        /// implemented by a colored light bulb
        /// e.g., Colored light turns green for 1 second; non-colored light flashes twice.
        /// </summary>
        [Description("e.g., Colored light turns green for 1 second; non-colored light flashes twice.")]
        Okay = 0x02,

        /// <summary>
        /// Custom Action taken by receiving endpoint; identified by EffectVariant
        /// e.g., Colored light turns orange for 8 seconds; non-colored light switches to the
        /// maximum brightness for 0.5s and then minimum brightness for 7.5s
        /// </summary>
        [Description("e.g., Colored light turns orange for 8 seconds; non-colored light switches to the maximum brightness for 0.5s and then minimum brightness for 7.5s")]
        ChannelChange = 0x0B,

        /// <summary>
        /// Complete the current effect sequence before terminating
        /// e.g., if in the middle of a breathe effect (as above), first complete the current 1s
        /// breathe effect and then terminate the effect
        /// </summary>
        [Description("Complete the current effect sequence before terminating. e.g., if in the middle of a breathe effect (as above), first complete the current 1s breathe effect and then terminate the effect")]
        FinishEffect = 0xFE,

        /// <summary>
        /// Terminate the effect as soon as possible
        /// </summary>
        [Description("Terminate the effect as soon as possible")]
        StopEffect = 0xFF,
    }
}
