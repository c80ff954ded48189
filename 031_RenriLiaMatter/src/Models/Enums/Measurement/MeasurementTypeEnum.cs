/*
 * Ushort codes naming what a measurement quantifies, most of them described with a milli-scaled
 * electrical unit. Unspecified, at zero, has no description. The codes run contiguously from
 * 0x0000 to 0x0011 and end with soil moisture.
 */
using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.Measurement
{
    public enum MeasurementTypeEnum : ushort
    {
        // measurement types from spec
        Unspecified = 0x0000,

        /// <summary>
        /// In millivolts, a 230 V reading is stored as 230000.
        /// </summary>
        [Description("Voltage in millivolts (mV)")]
        Voltage     = 0x0001,

        [Description("Active current in milliamps (mA)")]
        ActiveCurrent = 0x0002,

        [Description("Reactive current in milliamps (mA)")]
        ReactiveCurrent = 0x0003,

        [Description("Apparent current in milliamps (mA)")]
        ApparentCurrent = 0x0004,

        [Description("Active power in milliwatts (mW)")]
        ActivePower = 0x0005,

        [Description("Reactive power in millivolt-amps reactive (mVAR)")]
        ReactivePower = 0x0006,

        [Description("Apparent power in millivolt-amps (mVA)")]
        ApparentPower = 0x0007,

        [Description("Root mean squared voltage in millivolts (mV)")]
        RMSVoltage = 0x0008,

        [Description("Root mean squared current in milliamps (mA)")]
        RMSCurrent = 0x0009,

        [Description("Root mean squared power in milliwatts (mW)")]
        RMSPower = 0x000A,

        /// <summary>
        /// In millihertz, a 50 Hz mains reading is 50000.
        /// </summary>
        [Description("AC frequency in millihertz (mHz)")]
        Frequency = 0x000B,

        /// <summary>
        /// Each unit is 1/100th of a percent, so 10000 means a ratio of 1 and -5000 means -0.5.
        /// </summary>
        [Description("Power Factor ratio in +/- 1/100ths of a percent.")]
        PowerFactor = 0x000C,

        [Description("Neutral current in milliamps (mA)")]
        NeutralCurrent = 0x000D,

        [Description("Electrical energy in milliwatt-hours (mWh)")]
        ElectricalEnergy = 0x000E,

        [Description("Reactive power in millivolt-amp-hours reactive (mVARh)")]
        ReactiveEnergy = 0x000F,

        [Description("Apparent power in millivolt-amp-hours (mVAh)")]
        ApparentEnergy = 0x0010,

        /// <summary>
        /// Measured in percent, unlike the milli-scaled electrical units above.
        /// </summary>
        [Description("Soil moisture in percent")]
        SoilMoisture = 0x0011,
    }
}
