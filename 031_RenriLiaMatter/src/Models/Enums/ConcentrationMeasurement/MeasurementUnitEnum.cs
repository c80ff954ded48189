using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.ConcentrationMeasurement
{
    /// <summary>
    /// Units are not convertible by code alone. PPM to PPB is a factor of 1000, while the per m^3
    /// units need the substance's density.
    /// </summary>
    public enum MeasurementUnitEnum : byte
    {
        /// <summary>
        /// Parts per Million
        /// </summary>
        [Description("Parts per Million (10^6)")]
        PPM = 0x00,

        /// <summary>
        /// Parts per Billion
        /// </summary>
        [Description("Parts per Billion (10^9)")]
        PPB = 0x01,

        /// <summary>
        /// Parts per Trillion
        /// </summary>
        [Description("Parts per Trillion (10^12)")]
        PPT = 0x02,

        /// <summary>
        /// Milligram per m^3
        /// </summary>
        [Description("Milligram per m^3")]
        MGM3 = 0x03,

        /// <summary>
        /// Microgram per m^3
        /// </summary>
        [Description("Microgram per m^3")]
        UGM3 = 0x04,

        /// <summary>
        /// Nanogram per m^3
        /// </summary>
        [Description("Nanogram per m^3")]
        NGM3 = 0x05,

        /// <summary>
        /// Particles per m^3
        /// </summary>
        [Description("Particles per m^3")]
        PM3 = 0x06,

        /// <summary>
        /// Becquerels per m^3
        /// </summary>
        [Description("Becquerels per m^3")]
        BQM3 = 0x07,
    }
}
