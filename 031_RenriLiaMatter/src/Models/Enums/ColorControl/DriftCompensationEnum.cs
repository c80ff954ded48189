/*
 * Byte codes from zero to four naming how a color device compensates for drift, from none to
 * optical feedback.
 */
namespace RenriLia.Matter.Models.Enums.ColorControl
{
    public enum DriftCompensationEnum : byte
    {
        None = 0x00,
        OtherOrUnknown = 0x01,
        TemperatureMonitoring = 0x02,
        OpticalLuminanceMonitoringAndFeedback = 0x03,
        OpticalColorMonitoringAndFeedback = 0x04,
    }
}
