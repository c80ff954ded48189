
/*
 * Byte-backed Wi-Fi association failure causes 0 to 3, with Unknown as the default.
 */
namespace RenriLia.Matter.Models.Enums.WifiNetworkDiagnostics
{
    public enum AssociationFailureCauseEnum : byte
    {
        Unknown = 0,
        AssociationFailed = 1,
        AuthenticationFailed = 2,
        SsidNotFound = 3,
    }
}
