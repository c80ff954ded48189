/*
 * A one-bit value: Electric is 0 and Gas is 1.
 */
namespace RenriLia.Matter.Models.Bitmaps.Thermostat
{
    public enum HeatingFuel : byte
    {
        Electric = 0,
        Gas = 1
    }
}
