namespace RenriLia.Matter.Models.Commands.CommissionControl.Request
{
    /// <summary>
    /// Request asking for commissioning approval, identifying the vendor, product and label.
    /// </summary>
    public class RequestCommissioningApprovalCommand
    {
        /// <summary>
        /// All values are stored as given; the label's format is not checked here, though its
        /// documentation lists the allowed forms.
        /// </summary>
        public RequestCommissioningApprovalCommand(ulong requestID, ushort vendorID, ushort productID, string label)
        {
            RequestID = requestID;
            VendorID = vendorID;
            ProductID = productID;
            // The label string is kept as given, with no check on which form it takes.
            Label = label;
        }

        /// <summary>
        /// Request Identifier, initiator’s internal ID for this commission request.
        /// </summary>
        public ulong RequestID { get; set; }

        /// <summary>
        /// Initiator’s Vendor ID of node after commissioning.
        /// </summary>
        public ushort VendorID { get; set; }

        /// <summary>
        /// Initiator’s Product ID of node after commissioning.
        /// </summary>
        public ushort ProductID { get; set; }

        /// <summary>
        /// IP address.MAC address.DeviceName, It shall either contain "IP Address", or "MAC Address", or "DeviceName".
        /// </summary>
        public string Label { get; set; }
    }
}
