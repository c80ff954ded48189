/*
 * Result codes for network commissioning, one byte each: Success is 0, 1 to 12 each name a
 * failure, and UnknownError comes last. Renumbering would break agreement with the specification's
 * numbers.
 */
namespace RenriLia.Matter.Models.Enums.NetworkCommissioning
{
    /// <summary>
    /// Matter NetworkCommissioningStatusEnum (values as the Matter specification numbers them).
    /// </summary>
    public enum NetworkCommissioningStatusEnum : byte
    {
        Success = 0,
        OutOfRange = 1,
        BoundsExceeded = 2,
        NetworkIDNotFound = 3,
        DuplicateNetworkID = 4,
        NetworkNotFound = 5,
        RegulatoryError = 6,
        AuthFailure = 7,
        UnsupportedSecurity = 8,
        OtherConnectionFailure = 9,
        IPV6Failed = 10,
        IPBindFailed = 11,
        UnknownError = 12,
    }
}
