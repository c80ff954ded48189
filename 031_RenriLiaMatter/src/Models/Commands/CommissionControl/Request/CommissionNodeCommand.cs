namespace RenriLia.Matter.Models.Commands.CommissionControl.Request
{
    /// <summary>
    /// Request to commission a node, naming the request ID and how long to wait for a response.
    /// </summary>
    public class CommissionNodeCommand
    {
        /// <summary>
        /// The timeout is a ushort in seconds, so at most 65535; zero is not rejected.
        /// </summary>
        public CommissionNodeCommand(ulong requestID, ushort responseTimeoutSeconds)
        {
            RequestID = requestID;
            ResponseTimeoutSeconds = responseTimeoutSeconds;
        }

        /// <summary>
        /// Request Identifier, initiator’s internal ID for this commission request.
        /// </summary>
        public ulong RequestID { get; set; }

        /// <summary>
        /// Seconds until when initiator stops waiting for commission response since invokation
        /// </summary>
        public ushort ResponseTimeoutSeconds { get; set; }
    }
}
