/*
 * A plain enum, not flags; its values 0-3 fit in two bits.
 */
namespace RenriLia.Matter.Models.Bitmaps.Thermostat
{
    public enum HeatingStage : byte
    {
        HeatStage1 = 0,
        HeatStage2 = 1,
        HeatStage3 = 2,
        Reserved = 3
    }
}
