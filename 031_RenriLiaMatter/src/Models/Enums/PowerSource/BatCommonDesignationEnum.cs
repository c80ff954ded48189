/*
 * Common battery designations as ushort values numbered 0 through 80 with no gaps. The underlying
 * type is wider than any listed value needs, so a 16-bit number above 80 still casts without error
 * and yields an unnamed member.
 */
namespace RenriLia.Matter.Models.Enums.PowerSource
{
    public enum BatCommonDesignationEnum : ushort
    {
        /// <summary>
        /// Unspecified is 0, so an uninitialized field of this type reads as BAT_Unspecified rather
        /// than as any real designation.
        /// </summary>
        BAT_Unspecified = 0,
        BAT_AAA = 1,
        BAT_AA = 2,
        BAT_C = 3,
        BAT_D = 4,
        BAT_4v5 = 5,
        BAT_6v0 = 6,
        BAT_9v0 = 7,
        BAT_1_2AA = 8,
        BAT_AAAA = 9,
        BAT_A = 10,
        BAT_B = 11,
        BAT_F = 12,
        BAT_N = 13,
        BAT_No6 = 14,
        BAT_SubC = 15,
        BAT_A23 = 16,
        BAT_A27 = 17,
        BAT_BA5800 = 18,
        BAT_Duplex = 19,
        BAT_4SR44 = 20,
        BAT_523 = 21,
        BAT_531 = 22,
        BAT_15v0 = 23,
        BAT_22v5 = 24,
        BAT_30v0 = 25,
        BAT_45v0 = 26,
        BAT_67v5 = 27,
        BAT_J = 28,
        BAT_CR123A = 29,
        BAT_CR2 = 30,
        BAT_2CR5 = 31,
        BAT_CR_P2 = 32,
        BAT_CR_V3 = 33,
        BAT_SR41 = 34,
        BAT_SR43 = 35,
        BAT_SR44 = 36,
        BAT_SR45 = 37,
        BAT_SR48 = 38,
        BAT_SR54 = 39,
        BAT_SR55 = 40,
        BAT_SR57 = 41,
        BAT_SR58 = 42,
        BAT_SR59 = 43,
        BAT_SR60 = 44,
        BAT_SR63 = 45,
        BAT_SR64 = 46,
        BAT_SR65 = 47,
        BAT_SR66 = 48,
        BAT_SR67 = 49,
        BAT_SR68 = 50,
        BAT_SR69 = 51,
        BAT_SR516 = 52,
        BAT_SR731 = 53,
        BAT_SR712 = 54,
        BAT_LR932 = 55,
        BAT_A5 = 56,
        BAT_A10 = 57,
        BAT_A13 = 58,
        BAT_A312 = 59,
        BAT_A675 = 60,
        BAT_AC41E = 61,
        BAT_10180 = 62,
        BAT_10280 = 63,
        BAT_10440 = 64,
        BAT_14250 = 65,
        BAT_14430 = 66,
        BAT_14500 = 67,
        BAT_14650 = 68,
        BAT_15270 = 69,
        BAT_16340 = 70,
        BAT_RCR123A = 71,
        BAT_17500 = 72,
        BAT_17670 = 73,
        BAT_18350 = 74,
        BAT_18500 = 75,
        BAT_18650 = 76,
        BAT_19670 = 77,
        BAT_25500 = 78,
        BAT_26650 = 79,
        /// <summary>
        /// BAT_32600 at 80 is the highest named value, and Enum.IsDefined can check whether an
        /// incoming number falls in the range 0 to 80.
        /// </summary>
        BAT_32600 = 80,
    }
}
