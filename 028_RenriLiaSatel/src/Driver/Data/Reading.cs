/*
 * Reading command codes. Members without a value take the previous member's value plus one, so
 * source order is not numeric order, and all values are distinct.
 */
namespace RenriLia.Satel.Driver.Data
{
    public enum Reading
    {
        ZonesViolation = 0x00,
        ZonesTamper,
        ZonesAlarm,
        ZonesTamperAlarm,
        ZonesAlarmMemory,
        ZonesTamperAlarmMemory,
        ZonesBypass,
        ZonesNoViolationTrouble,
        ZonesLongViolationTrouble,
        ZonesIsolate = 0X26,
        ReadZoneTemperature = 0x7d,
        ZonesMaskedMemory = 0x29,
        ZonesMasked = 0x28,
        ArmedPartitionsSuppressed = 0x09,
        ArmedPartitionsReally = 0x0a,
        /// <summary>
        /// Counts up from 0x0a: PartitionsArmedInMode2 is 0x0b and PartitionsFireAlarmMemory is
        /// 0x16, just below OutputsState.
        /// </summary>
        PartitionsArmedInMode2,
        PartitionsArmedInMode3,
        PartitionsWith1StCodEntered,
        PartitionsEntryTime,
        PartitionsExitTimeMoreThan10S,
        PartitionsExitTimeLesstThan10S,
        PartitionsTemporaryBlocked,
        PartitionsBlockedForGuardRound,
        PartitionsAlarm,
        PartitionsFireAlarm,
        PartitionsAlarmMemory,
        PartitionsFireAlarmMemory,
        PartitionsWithVerifiedAlarms = 0x27,
        PartitionsArmedInMode1 = 0x2a,
        /// <summary>
        /// PartitionsWithWarningAlarms becomes 0x2b.
        /// </summary>
        PartitionsWithWarningAlarms,
        PartitionsWithViolatedZones = 0x25,
        TroublesPart1 = 0x1b,
        /// <summary>
        /// TroublesPart2 to TroublesPart5 are 0x1c to 0x1f, ending right where TroublesMemoryPart1
        /// starts at 0x20.
        /// </summary>
        TroublesPart2,
        TroublesPart3,
        TroublesPart4,
        TroublesPart5,
        TroublesPart6 = 0x2c,
        /// <summary>
        /// TroublesPart7 is 0x2d, just before TroublesMemoryPart6.
        /// </summary>
        TroublesPart7,
        TroublesMemoryPart1 = 0x20,
        TroublesMemoryPart2,
        TroublesMemoryPart3,
        TroublesMemoryPart4,
        TroublesMemoryPart5,
        TroublesMemoryPart6 = 0x2e,
        TroublesMemoryPart7,
        OutputsState = 0x17,
        /// <summary>
        /// DoorsOpened to RtcAndBasicStatusBits run from 0x18 to 0x1a.
        /// </summary>
        DoorsOpened,
        DoorsOpenedLong,
        RtcAndBasicStatusBits,
        IntRsEthm1ModuleVersion = 0x7c,
        IntegrAversion = 0x7e,
        /// <summary>
        /// Follows IntegrAversion as 0x7f.
        /// </summary>
        ListOfNewDataInAboveCmds,
        DeviceInfo = 0xee
    }
}
