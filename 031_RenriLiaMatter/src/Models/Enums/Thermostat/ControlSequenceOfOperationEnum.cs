/*
 * Byte-backed control sequences 0x00 to 0x05 with display Descriptions. Each odd value adds reheat
 * to the even value before it; for example, 0x02 is Heating Only and 0x03 is Heating With Reheat.
 */
using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.Thermostat
{
    public enum ControlSequenceOfOperationEnum : byte
    {
        [Description("Cooling Only")]
        CoolingOnly = 0x00,
        [Description("Cooling With Reheat")]
        CoolingWithReheat = 0x01,
        [Description("Heating Only")]
        HeatingOnly = 0x02,
        [Description("Heating With Reheat")]
        HeatingWithReheat = 0x03,
        [Description("Cooling And Heating")]
        CoolingAndHeating = 0x04,
        [Description("Cooling And Heating With Reheat")]
        CoolingAndHeatingWithReheat = 0x05,
    }
}
