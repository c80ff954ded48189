/*
 * Byte status codes for an ICAC signing request: OK at zero, then seven failures, such as a bad
 * CSR format or signature, a busy transfer, or missing user consent.
 */
namespace RenriLia.Matter.Models.Enums.JointFabricPKI
{
    public enum ICACSigningRequestStatusEnum : byte
    {
        OK = 0x00,
        InvalidIcaCsrFormat = 0x01,
        InvalidIcaCsrSignature = 0x02,
        FailedDCLVendorIdValidation = 0x03,
        NotAnIcac = 0x04,
        BusyAnchorTransfer =0x05,
        IcaCsrSigningFailed =0x06,
        IcaCsrRequestNoUserConsent = 0x07,
    }
}
