/*
 * Byte status codes for an anchor transfer: OK, datastore busy, or no user consent.
 */
namespace RenriLia.Matter.Models.Enums.JointFabricPKI
{
    public enum TransferAnchorResponseStatusEnum : byte
    {
        OK = 0x00,
        TransferAnchorStatusDatastoreBusy = 0x01,
        TransferAnchorStatusNoUserConsent = 0x02,
    }
}
