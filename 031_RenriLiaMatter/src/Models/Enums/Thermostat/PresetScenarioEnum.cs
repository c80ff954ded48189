/*
 * Byte-backed preset scenarios 0x01 to 0x06 plus UserDefined at 0xfe; 0 matches no member even
 * though it is the default value.
 */
namespace RenriLia.Matter.Models.Enums.Thermostat
{
    public enum PresetScenarioEnum : byte
    {
        Occupied = 0x01,
        Unoccupied = 0x02,
        Sleep = 0x03,
        Wake = 0x04,
        Vacation = 0x05,
        GoingToSleep = 0x06,
        UserDefined = 0xfe,
    }
}
