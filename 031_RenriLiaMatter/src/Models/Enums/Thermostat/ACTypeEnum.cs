/*
 * Byte-backed AC types, with Unknown at 0 and values 1 to 4 pairing cooling or heat pump with
 * fixed or inverter.
 */
namespace RenriLia.Matter.Models.Enums.Thermostat
{
    public enum ACTypeEnum : byte
    {
        Unknown = 0,
        CoolingFixed = 1,
        HeatPumpFixed = 2,
        CoolingInverter = 3,
        HeatPumpInverter = 4,
    }
}
