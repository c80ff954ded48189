/*
 * Byte codes telling whether a content launcher metric counts pixels or a percentage.
 */
namespace RenriLia.Matter.Models.Enums.ContentLauncher
{
    public enum MetricTypeEnum : byte
    {
        Pixels = 0x00,
        Percentage = 0x01,
    }
}
