/*
 * Arming mode codes, 0x80 to 0x83, one per mode.
 */
namespace RenriLia.Satel.Driver.Data
{
    public enum ArmMode
    {
        FullArming = 0x80,
        FullArmingWithBypasses = 0x81,
        ArmingWithoutInterior = 0x82,
        ArmingWithoutInteriorAndWithoutEntryDelay = 0x83
    }
}
