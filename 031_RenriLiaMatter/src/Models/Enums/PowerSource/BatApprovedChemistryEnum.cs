/*
 * Battery chemistries a power source may declare, one byte each, running without gaps from
 * Unspecified at 0 to ZincCerium at 32. The numbers follow the specification, so a member cannot
 * be inserted or moved without changing what each existing byte means. A byte outside 0 to 32
 * casts to a value with no name.
 */
namespace RenriLia.Matter.Models.Enums.PowerSource
{
    /// <summary>
    /// Matter BatApprovedChemistryEnum (values as the Matter specification numbers them).
    /// </summary>
    public enum BatApprovedChemistryEnum : byte
    {
        Unspecified = 0,
        Alkaline = 1,
        LithiumCarbonFluoride = 2,
        LithiumChromiumOxide = 3,
        LithiumCopperOxide = 4,
        LithiumIronDisulfide = 5,
        LithiumManganeseDioxide = 6,
        LithiumThionylChloride = 7,
        Magnesium = 8,
        MercuryOxide = 9,
        NickelOxyhydride = 10,
        SilverOxide = 11,
        ZincAir = 12,
        ZincCarbon = 13,
        ZincChloride = 14,
        ZincManganeseDioxide = 15,
        LeadAcid = 16,
        LithiumCobaltOxide = 17,
        LithiumIon = 18,
        LithiumIonPolymer = 19,
        LithiumIronPhosphate = 20,
        LithiumSulfur = 21,
        LithiumTitanate = 22,
        NickelCadmium = 23,
        NickelHydrogen = 24,
        NickelIron = 25,
        NickelMetalHydride = 26,
        NickelZinc = 27,
        SilverZinc = 28,
        SodiumIon = 29,
        SodiumSulfur = 30,
        ZincBromide = 31,
        ZincCerium = 32,
    }
}
