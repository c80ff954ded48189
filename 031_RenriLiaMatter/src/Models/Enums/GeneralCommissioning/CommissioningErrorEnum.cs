namespace RenriLia.Matter.Models.Enums.GeneralCommissioning
{
    /// <summary>
    /// Matter CommissioningErrorEnum (values as the Matter specification numbers them).
    /// </summary>
    public enum CommissioningErrorEnum : byte
    {
        OK = 0,
        ValueOutsideRange = 1,
        InvalidAuthentication = 2,
        NoFailSafe = 3,
        BusyWithOtherAdmin = 4,
        RequiredTCNotAccepted = 5,
        TCAcknowledgementsNotReceived = 6,
        TCMinVersionNotMet = 7,
    }
}
