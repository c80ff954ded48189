/*
 * Byte-coded concentration levels rising from Unknown at zero through Low, Medium and High to
 * Critical at four.
 */
namespace RenriLia.Matter.Models.Enums.ConcentrationMeasurement
{
    public enum LevelValueEnum : byte
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 0x00,
        Low = 0x01,
        Medium = 0x02,
        High = 0x03,
        Critical = 0x04,
    }
}
