/*
 * A plain enum, not flags; its four values 0-3 fit in two bits.
 */
namespace RenriLia.Matter.Models.Bitmaps.Thermostat
{
    public enum CoolingStage : byte
    {
        CoolStage1 = 0,
        CoolStage2 = 1,
        CoolStage3 = 2,
        Reserved = 3
    }
}
