/*
 * Kinds of door lock data, one byte each, numbered from 0 to 13 without gaps.
 */
namespace RenriLia.Matter.Models.Enums.DoorLock
{
    /// <summary>
    /// Matter LockDataTypeEnum (values as the Matter specification numbers them).
    /// </summary>
    public enum LockDataTypeEnum : byte
    {
        Unspecified = 0,
        ProgrammingCode = 1,
        UserIndex = 2,
        WeekDaySchedule = 3,
        YearDaySchedule = 4,
        HolidaySchedule = 5,
        /// <summary>
        /// These credential kinds share CredentialTypeEnum's names but not its numbers (PIN is 1
        /// there, 6 here), so a cast between the two enums mislabels them.
        /// </summary>
        PIN = 6,
        RFID = 7,
        Fingerprint = 8,
        FingerVein = 9,
        Face = 10,
        AliroCredentialIssuerKey = 11,
        AliroEvictableEndpointKey = 12,
        AliroNonEvictableEndpointKey = 13,
    }
}
