/*
 * Request model with a CSR nonce string and a flag telling whether the request is for updating a
 * NOC; the constructor requires both.
 */
namespace RenriLia.Matter.Models.Commands.NodeOperationalCredentials.Request
{
    public class CSRRequestCommand
    {
        public CSRRequestCommand(string cSrNonce, bool isForUpdateNoc)
        {
            CSRNonce = cSrNonce;
            IsForUpdateNOC = isForUpdateNoc;
        }
        /// <summary>
        /// Octstr.
        /// </summary>
        public string CSRNonce { get; set; }
        /// <summary>
        /// Bool.
        /// </summary>
        public bool IsForUpdateNOC { get; set; }
    }
}
