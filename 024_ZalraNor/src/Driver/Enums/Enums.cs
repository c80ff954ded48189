/*
 * Enumerations shared by the driver: pairing error codes, HAP status codes, content and protocol
 * selectors, response kinds, and TLV method and type tags.
 */
namespace ZalraNor.Driver.Enums
{
    public enum ErrorCode
    {
        NotAvailable = 0,
        Unknown = 1,
        Authentication = 2,
        Backoff = 3,
        MaxPeers = 4,
        MaxTries = 5,
        Unavailable = 6,
        Busy = 7,
    }
    public enum HAPStatusCodes
    {
        Success = 0,
        /// <summary>
        /// Failure codes are negative and are cast straight to int for a characteristic's Status,
        /// as GetCharacteristics does with DoesNotExists.
        /// </summary>
        RequestDenied = -70401,
        UnableToCommunicate = -70402,
        ResourceBusy = -70403,
        CannotWriteToReadOnly = -70404,
        CannotReadFromWriteOnly = -70405,
        NotificationNotSupported = -70406,
        OutOfResources = -70407,
        TimedOut = -70408,
        DoesNotExists = -70409,
        InvalidValue = -70410,
        InsufficientAuthorization = -70411
    }
    public enum HapContentType
    {
        PairingTlv8 = 0,
        HapJson = 1
    }
    public enum HttpProtocolVersion
    {
        Http11 = 0,
        Event10 = 1
    }
    public enum HttpStatusCode
    {
        /// <summary>
        /// The members are ordinals 0 to 3, not the numeric HTTP codes their names carry.
        /// </summary>
        OK200 = 0,
        MultiStatus207 = 1,
        Forbidden403 = 2,
        NoContent204 = 3
    }
    public enum TlvMethods
    {
        PairSetup = 0,
        /// <summary>
        /// There is no member with value 1, so the numbering jumps from PairSetup at 0 to
        /// PairVerify at 2.
        /// </summary>
        PairVerify = 2,
        AddPairing = 3,
        RemovePairing = 4,
        ListPairings = 5
    }
    public enum TlvType
    {
        Method = 0,
        Identifier = 1,
        Salt = 2,
        PublicKey = 3,
        Proof = 4,
        EncryptedData = 5,
        State = 6,
        Error = 7,
        RetryDelay = 8,
        Certificate = 9,
        Signature = 10,
        Permissions = 11,
        FragmentData = 12,
        FragmentLast = 13,
        /// <summary>
        /// Separator takes 255, outside the otherwise consecutive range 0 to 13.
        /// </summary>
        Separator = 255
    }
}
