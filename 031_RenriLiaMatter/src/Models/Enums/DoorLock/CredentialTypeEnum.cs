namespace RenriLia.Matter.Models.Enums.DoorLock
{
    /// <summary>
    /// Matter CredentialTypeEnum (values as the Matter specification numbers them).
    /// </summary>
    public enum CredentialTypeEnum : byte
    {
        ProgrammingPIN = 0,
        PIN = 1,
        RFID = 2,
        Fingerprint = 3,
        FingerVein = 4,
        Face = 5,
        AliroCredentialIssuerKey = 6,
        AliroEvictableEndpointKey = 7,
        AliroNonEvictableEndpointKey = 8,
    }
}
