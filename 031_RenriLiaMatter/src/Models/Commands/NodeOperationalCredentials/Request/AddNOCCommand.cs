/*
 * Request model carrying the NOC, ICAC and IPK values as strings, plus a case admin subject and an
 * admin vendor ID for an add request.
 */
namespace RenriLia.Matter.Models.Commands.NodeOperationalCredentials.Request
{
    public class AddNOCCommand
    {
        /// <summary>
        /// Each argument is stored unchanged, in parameter order, for example nOcValue into
        /// NOCValue and iPkValue into IPKValue; ICACValue is declared nullable, so it may be set to
        /// null later.
        /// </summary>
        public AddNOCCommand(string nOcValue, string iCacValue, string iPkValue, ulong caseAdminSubject, ushort adminVendorId)
        {
            NOCValue = nOcValue;
            ICACValue = iCacValue;
            IPKValue = iPkValue;
            CaseAdminSubject = caseAdminSubject;
            AdminVendorId = adminVendorId;
        }

        /// <summary>
        /// Octstr.
        /// </summary>
        public string NOCValue { get; set; }
        /// <summary>
        /// Octstr.
        /// </summary>
        public string? ICACValue { get; set; }
        /// <summary>
        /// Octstr.
        /// </summary>
        public string IPKValue { get; set; }
        /// <summary>
        /// Fabric-Scoped Node ID.
        /// </summary>
        public ulong CaseAdminSubject { get; set; }
        /// <summary>
        /// Vendor ID.
        /// </summary>
        public ushort AdminVendorId { get; set; }
    }
}
