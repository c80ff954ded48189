/*
 * A one-bit value: Conventional is 0 and HeatPump is 1.
 */
namespace RenriLia.Matter.Models.Bitmaps.Thermostat
{
    public enum HeatingType : byte
    {
        Conventional = 0,
        HeatPump = 1
    }
}
