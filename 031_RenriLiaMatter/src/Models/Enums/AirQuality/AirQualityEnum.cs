/*
 * Air quality levels, each with a Description giving its display text, for example VeryPoor reads
 * "Very Poor". Levels rise from Good (1) to ExtremelyPoor (6), and the default value is Unknown.
 */
using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.AirQuality
{
    // NOTE: mapped values -1 down to support unknown state as 0
    public enum AirQualityEnum : byte
    {
        [Description("Unknown")]
        Unknown = 0,
        [Description("Good")]
        Good = 1,
        [Description("Fair")]
        Fair = 2,
        [Description("Moderate")]
        Moderate = 3,
        [Description("Poor")]
        Poor = 4,
        [Description("Very Poor")]
        VeryPoor = 5,
        [Description("Extremely Poor")]
        ExtremelyPoor = 6
    }
}
