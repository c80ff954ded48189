/*
 * Byte-backed compressor types whose Descriptions carry the maximum working ambient temperature.
 * Numeric order does not follow temperature: T1 at 43 °C is 1, T2 at 35 °C is 2 and T3 at 52 °C is
 * 3.
 */
using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.Thermostat
{
    public enum ACCompressorTypeEnum : byte
    {
        [Description("Unknown compressor type")]
        Unknown = 0,
        [Description("Max working ambient 43 °C")]
        T1 = 1,
        [Description("Max working ambient 35 °C")]
        T2 = 2,
        [Description("Max working ambient 52 °C")]
        T3 = 3,
    }
}
