/*
 * Request model that picks which certificate chain to request through a single
 * CertificateChainTypeEnum value passed to the constructor.
 */
using RenriLia.Matter.Models.Enums.NodeOperationalCredentials;

namespace RenriLia.Matter.Models.Commands.NodeOperationalCredentials.Request
{
    public class CertificateChainRequestCommand
    {
        public CertificateChainRequestCommand(CertificateChainTypeEnum certificateType)
        {
            CertificateType = certificateType;
        }
        /// <summary>
        /// Enum.
        /// </summary>
        public CertificateChainTypeEnum CertificateType { get; set; }
    }
}
