/*
 * Byte-backed refrigerant types, where Unknown is 0 and therefore the default.
 */
namespace RenriLia.Matter.Models.Enums.Thermostat
{
    public enum ACRefrigerantTypeEnum : byte
    {
        Unknown = 0,
        R22 = 1,
        R410a = 2,
        R4107c = 3,
    }
}
