/*
 * Byte-backed occupancy sensor types, each carrying Description text for display;
 * PIRAndUltrasonic, for example, reads as PIR and Ultrasonic.
 */
using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.OccupancySensing
{
    public enum OccupancySensorTypeEnum : byte
    {
        [Description("PIR")]
        PIR = 0,
        [Description("Ultrasonic")]
        Ultrasonic = 1,
        [Description("PIR and Ultrasonic")]
        PIRAndUltrasonic = 2,
        [Description("Physical Contact")]
        PhysicalContact = 3,
    }
}
