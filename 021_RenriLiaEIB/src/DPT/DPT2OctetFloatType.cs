/*
 * Lists the KNX 2-byte float sub-types (main number 9), each tagged with its number and unit for
 * the DescriptionEnumConverter set by the TypeConverter attribute. Because each numeric value is
 * the sub-number itself, the values are not consecutive.
 */
using System.ComponentModel;

namespace RenriLia.EIB.DPT
{
    /// <summary>
    /// Sub-types of the 2-byte float values (DPT 9.x): each value is its sub-type number (SetValueType takes it as it is).
    /// </summary>
    [TypeConverter(typeof(BOSCommon.Data.Converters.DescriptionEnumConverter))]
    public enum DPT2OctetFloatType
    {
        /// <summary>
        /// 0 is the plain 9.000 float with no unit.
        /// </summary>
        [Description("9.000 2Byte Float")]
        Undefined = 0,
        [Description("9.001 Temperature (°C)")]
        ValueTemp = 1,
        [Description("9.002 Temperature Difference (K)")]
        ValueTempd = 2,
        [Description("9.003 Kelvin/Hour (K/h)")]
        ValueTempa = 3,
        [Description("9.004 Lux (lux)")]
        ValueLux = 4,
        [Description("9.005 Speed (m/s)")]
        ValueWsp = 5,
        [Description("9.006 Pressure (Pa)")]
        ValuePres = 6,
        [Description("9.007 Humidity (%)")]
        ValueHumidity = 7,
        [Description("9.008 Parts/Million (ppm)")]
        ValueAirQuality = 8,
        [Description("9.009 Air Flow (m3/h)")]
        ValueAirFlow = 9,
        [Description("9.010 Time (s)")]
        ValueTime1 = 10,
        [Description("9.011 Time (ms)")]
        ValueTime2 = 11,
        /// <summary>
        /// The numbering jumps from 11 to 20, so 12 to 19 have no member. Casting such a number
        /// gives an enum value with no name and no Description.
        /// </summary>
        [Description("9.020 Voltage (mV)")]
        ValueVolt = 20,
        [Description("9.021 Current (mA)")]
        ValueCurr = 21,
        [Description("9.022 Power Density (W/m2)")]
        PowerDensity = 22,
        [Description("9.023 Kelvin/Percent (K/%)")]
        KelvinPerPercent = 23,
        [Description("9.024 Power (kW)")]
        Power = 24,
        [Description("9.025 Volume Flow (l/h)")]
        ValueVolumeFlow = 25,
        [Description("9.026 Rain Amount (l/m2)")]
        RainAmount = 26,
        [Description("9.027 Temperature (°F)")]
        ValueTempF = 27,
        [Description("9.028 Wind Speed (km/h)")]
        ValueWspKmh = 28,
        [Description("9.029 Absolute Humidity (g/m3)")]
        ValueAbsoluteHumidity = 29,
        [Description("9.030 Concentration (µg/m3)")]
        Concentration = 30,
    }
}
