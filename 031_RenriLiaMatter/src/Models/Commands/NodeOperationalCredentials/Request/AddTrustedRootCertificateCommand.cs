/*
 * Request model that holds one root CA certificate string, supplied through the constructor and
 * settable afterward.
 */
namespace RenriLia.Matter.Models.Commands.NodeOperationalCredentials.Request
{
    public class AddTrustedRootCertificateCommand
    {
        public AddTrustedRootCertificateCommand(string rootCaCertificate)
        {
            RootCACertificate = rootCaCertificate;
        }
        /// <summary>
        /// Octstr.
        /// </summary>
        public string RootCACertificate { get; set; }
    }
}
