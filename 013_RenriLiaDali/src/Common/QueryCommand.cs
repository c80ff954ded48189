/*
 * Maps each query name to a fixed one-byte code from 0x90 to 0xC4, so casting a member to byte
 * yields its code.
 */
namespace RenriLia.Dali.Common
{
    public enum QueryCommand
    {
        QueryStatus = 0x90,
        QueryBallast = 0x91,
        QueryLampFailure = 0x92,
        QueryLampPowerOn = 0x93,
        QueryLimitError = 0x94,
        QueryResetState = 0x95,
        QueryMissingShortAddress = 0x96,
        QueryVersionNumber = 0x97,
        QueryContentDTR = 0x98,
        QueryDeviceType = 0x99,
        QueryPhysicalMinLevel = 0x9A,
        QueryPowerFailure = 0x9B,
        /// <summary>
        /// No member uses the codes 0x9C through 0x9F.
        /// </summary>
        QueryActualLevel = 0xA0,
        QueryMaxLevel = 0xA1,
        QueryMinLevel = 0xA2,
        QueryPowerOnLevel = 0xA3,
        QuerySystemFailureLevel = 0xA4,
        QueryFadeTimeAndFadeRate = 0xA5,
        /// <summary>
        /// Scene queries are consecutive: scene n maps to 0xB0 + n - 1, so scene 5 is 0xB4 and
        /// scene 16 is 0xBF.
        /// </summary>
        QueryScene1Level = 0xB0,
        QueryScene2Level = 0xB1,
        QueryScene3Level = 0xB2,
        QueryScene4Level = 0xB3,
        QueryScene5Level = 0xB4,
        QueryScene6Level = 0xB5,
        QueryScene7Level = 0xB6,
        QueryScene8Level = 0xB7,
        QueryScene9Level = 0xB8,
        QueryScene10Level = 0xB9,
        QueryScene11Level = 0xBA,
        QueryScene12Level = 0xBB,
        QueryScene13Level = 0xBC,
        QueryScene14Level = 0xBD,
        QueryScene15Level = 0xBE,
        QueryScene16Level = 0xBF,
        QueryGroups1To8 = 0xC0,
        QueryGroups9To16 = 0xC1,
        /// <summary>
        /// The random address is read in three parts, H, M and L, with one query for each.
        /// </summary>
        QueryRandomAddressH = 0xC2,
        QueryRandomAddressM = 0xC3,
        QueryRandomAddressL = 0xC4
    }
}
