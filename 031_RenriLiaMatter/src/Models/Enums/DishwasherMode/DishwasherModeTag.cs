/*
 * Ushort mode tags: the common tags 0x0000 to 0x0009 repeat those of the other mode-tag enums, and
 * 0x4000 onward adds Normal, Heavy and Light.
 */
namespace RenriLia.Matter.Models.Enums.DishwasherMode
{
    public enum DishwasherModeTag : ushort
    {
        Auto = 0x0000,
        Quick = 0x0001,
        Quiet = 0x0002,
        LowNoise = 0x0003,
        LowEnergy = 0x0004,
        Vacation = 0x0005,
        Min = 0x0006,
        Max = 0x0007,
        Night = 0x0008,
        Day = 0x0009,
        Normal = 0x4000,
        Heavy = 0x4001,
        Light = 0x4002,
    }
}
