/*
 * Request model for setting a VID verification statement: an optional vendor ID plus the statement
 * and VVSC strings.
 */
namespace RenriLia.Matter.Models.Commands.NodeOperationalCredentials.Request
{
    public class SetVIDVerificationStatementCommand
    {
        /// <summary>
        /// A null vendorId is kept as null in VendorID, and the two strings are stored as given.
        /// </summary>
        public SetVIDVerificationStatementCommand(ushort? vendorId, string vidVerificationStatement, string vvsc)
        {
            VendorID = vendorId;
            VIDVerificationStatement = vidVerificationStatement;
            VVSC = vvsc;
        }
        /// <summary>
        /// Uint16.
        /// </summary>
        public ushort? VendorID { get; set; }
        /// <summary>
        /// Octstr.
        /// </summary>
        public string VIDVerificationStatement { get; set; }
        /// <summary>
        /// Octstr.
        /// </summary>
        public string VVSC { get; set; }
    }
}
