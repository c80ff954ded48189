/*
 * Capacity format as a byte, where BTUh at 0 is the only member.
 */
namespace RenriLia.Matter.Models.Enums.Thermostat
{
    public enum ACCapacityFormatEnum : byte
    {
        BTUh = 0,
    }
}
