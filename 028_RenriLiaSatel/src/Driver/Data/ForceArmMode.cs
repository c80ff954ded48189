/*
 * Forced arming codes: ArmMode's four modes shifted up by 0x20.
 */
namespace RenriLia.Satel.Driver.Data
{
    public enum ForceArmMode
    {
        FullArming = 0xa0,
        FullArmingAndBypasses = 0xa1,
        ArmingWithoutInterior = 0xa2,
        ArmingWithoutInteriorAndWithoutEntryDelay = 0xa3,
    }
}
