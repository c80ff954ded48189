/*
 * Byte codes for the medium a concentration is measured in: air, water or soil.
 */
namespace RenriLia.Matter.Models.Enums.ConcentrationMeasurement
{
    public enum MeasurementMediumEnum : byte
    {
        Air = 0x00,
        Water = 0x01,
        Soil = 0x02,
    }
}
