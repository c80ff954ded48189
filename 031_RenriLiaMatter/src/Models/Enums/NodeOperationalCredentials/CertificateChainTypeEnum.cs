/*
 * Certificate chain types are numbered from 1, so the default value 0 matches no member.
 */
namespace RenriLia.Matter.Models.Enums.NodeOperationalCredentials
{
    public enum CertificateChainTypeEnum : byte
    {
        DACCertificate = 1,
        PAICertificate = 2,
    }
}
