namespace RenriLia.Matter.Models.Enums.DoorLock
{
    /// <summary>
    /// Matter OperationSourceEnum (values as the Matter specification numbers them).
    /// </summary>
    public enum OperationSourceEnum : byte
    {
        Unspecified = 0,
        Manual = 1,
        ProprietaryRemote = 2,
        Keypad = 3,
        Auto = 4,
        Button = 5,
        Schedule = 6,
        Remote = 7,
        RFID = 8,
        Biometric = 9,
        Aliro = 10,
    }
}
