/*
 * Byte-backed states an alarm expresses, numbered 0 through 8 without gaps. Each carries
 * Description text that spaces the words, such as Interconnect Smoke for 7, and Normal at 0 is the
 * default.
 */
using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.SmokeCOAlarm
{
    public enum ExpressedStateEnum : byte
    {
        [Description("Normal")]
        Normal = 0,
        [Description("Smoke Alarm")]
        SmokeAlarm = 1,
        [Description("CO Alarm")]
        COAlarm = 2,
        [Description("Battery Alert")]
        BatteryAlert = 3,
        [Description("Testing")]
        Testing = 4,
        [Description("Hardware Fault")]
        HardwareFault = 5,
        [Description("End Of Service")]
        EndOfService = 6,
        [Description("Interconnect Smoke")]
        InterconnectSmoke = 7,
        [Description("Interconnect CO")]
        InterconnectCO = 8,
    }
}
