namespace RenriLia.Matter.Common
{
    /// <summary>
    /// Byte-sized counterpart of GlobalStatusCode; the shared values match, so casting between them
    /// works for codes up to 206.
    /// </summary>
    public enum StatusCode : byte
    {
        /// <summary>
        /// Zero is the default value, so an uninitialised StatusCode reads as Success.
        /// </summary>
        Success = 0, // Command should be processed.
        Failure = 1,
        InvalidSubscription = 125, // Subscribe operation received while in a state prohibiting subscriptions.
        UnsupportedAccess = 126, // Access denied by ACLs.//
        UnsupportedEndpoint = 127, // Endpoint is not supported//
        InvalidAction = 128, // Action could not be performed//
        UnsupportedCommand = 129, // Command is not supported or is disabled//
        InvalidCommand = 133, // Command contains extraneous, erroneous or contradictory fields or fields in state which prevents its processing//
        UnsupportedAttribute = 134, // Attribute is not supported//
        ConstraintError = 135, // Attempt to write value outside valid range//
        UnsupportedWrite = 136, // Attempt to write read-only attribute//
        ResourceExhausted = 137, // Out of memory, disk space, or other resources//
        NotFound = 139, // Referenced object (node, endpoint, group, fabric, list item, etc) does not exist//
        UnreportableAttribute = 140, // Attempt to configure non-reportable attribute for reporting//
        InvalidDataType = 141, // Command contains field(s) with invalid data type//
        UnsupportedRead = 143, // Attempt to read write-only attribute//
        DataVersionMismatch = 146, // Write to attribute with specified version failed//
        Timeout = 148, // Timeout in transaction processing//
        UnsupportedNode = 155, // Attempt to add ACL entries to node for which Node Operational Credentials cluster has not been configured//
        /// <summary>
        /// Values up to 255 fit the byte type; any code added above that needs the ushort
        /// GlobalStatusCode instead.
        /// </summary>
        Busy = 156, // The subscriber is busy and will retry later
        AccessRestricted = 157,  // Action denied by endpoint due to access restriction//
        UnsupportedCluster = 195, // Cluster is not supported on this endpoint//
        NoUpstreamSubscription = 197, // Attempt to establish wildcard data subscription to a specific node for which no subscription for remaining wildcard clauses is allowed//
        NeedsTimedInteraction = 198, // Timed Write Interaction required//
        UnsupportedEvent = 199, // Event is not supported//
        PathsExhausted = 200, // Exhausted all attempted paths in a subscription or WriteAll//
        TimedRequestMismatch = 201, // Transaction mismatched the required Timed Access requirement//
        FailsafeRequired = 202, // Fail-safe context required//
        InvalidInState = 203, // Command not possible in the current FabricScope state
        NoCommandResponse = 204, // Command requires a command response but none was generated
        TermsAndConditionsChanged = 205, // Terms and Conditions were changed, requiring ACK of new UpdateToken
        MaintenanceRequired = 206, // Maintenance required due to state in other cluster
    }
}
