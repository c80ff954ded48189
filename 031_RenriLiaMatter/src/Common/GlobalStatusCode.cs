namespace RenriLia.Matter.Common
{
    // clusters are allowed to define their own status codes, but these are globally defined
    // additionally clusters are allowed to extend global status codes to contain more specific data (see https://github.com/project-chip/connectedhomeip/blob/d902417364f7dd450422048d431574dbb2963843/src/app/GlobalStatusCodes.cpp#L23C23-L23C23)
    // if a cluster needs to map/extend a statuscode it can still be typed and be cast to its closes state code, when ambigious it is highly recommended to default to the closest global status code
    public enum GlobalStatusCode : ushort
    {
        /// <summary>
        /// Values are the numeric codes used on the wire; keep them unchanged, since casting from a
        /// received ushort relies on an exact match.
        /// </summary>
        SUCCESS = 0,
        FAILURE = 1,
        /// <summary>
        /// Codes between 2 and 124 are not defined here, so a cast from such a received value
        /// yields an unnamed enum value rather than an error.
        /// </summary>
        INVALID_SUBSCRIPTION = 125, // Subscribe operation received while in a state prohibiting subscriptions.
        UNSUPPORTED_ACCESS = 126, // Access denied by ACLs.
        UNSUPPORTED_ENDPOINT = 127, // Endpoint is not supported.
        INVALID_ACTION = 128, // Action could not be performed.
        UNSUPPORTED_COMMAND = 129, // Command is not supported.
        INVALID_COMMAND = 133, // Command contains extraneous, erroneous or contradictory fields or fields in a state which prevents processing.
        UNSUPPORTED_ATTRIBUTE = 134, // Attribute is not supported.
        CONSTRAINT_ERROR = 135, // Attempt to write value outside valid range.
        UNSUPPORTED_WRITE = 136, // Attempt to write read-only attribute.
        RESOURCE_EXHAUSTED = 137, // Out of memory, disk space, or other resources.
        NOT_FOUND = 139, // Referenced object (node, endpoint, group, fabric, list item, etc.) does not exist.
        UNREPORTABLE_ATTRIBUTE = 140, // Attempt to configure non-reportable attribute for reporting.
        INVALID_DATA_TYPE = 141, // Command contains field(s) with invalid data type.
        UNSUPPORTED_READ = 143, // Attempt to read write-only attribute.
        DATA_VERSION_MISMATCH = 146, // Write to attribute with specified version failed.
        TIMEOUT = 148, // Timeout in transaction processing.
        UNSUPPORTED_NODE = 155, // Attempt to add ACL entries to node for which Operational Credentials cluster has not been configured.
        BUSY = 156, // The subscriber is busy and will retry later.
        ACCESS_RESTRICTED = 157, // Action denied by endpoint due to access restriction.
        UNSUPPORTED_CLUSTER = 195, // Cluster is not supported on this endpoint.
        NO_UPSTREAM_SUBSCRIPTION = 197, // Attempt to establish wildcard data subscription to a specific node for which no subscription for remaining wildcard clauses is allowed.
        NEEDS_TIMED_INTERACTION = 198, // Timed Write interaction required.
        UNSUPPORTED_EVENT = 199, // Event is not supported.
        PATHS_EXHAUSTED = 200, // Exhausted all attempted paths in a subscription or write all.
        TIMED_REQUEST_MISMATCH = 201, // Transaction mismatched the required Timed Access requirement.
        FAILSAFE_REQUIRED = 202, // Fail-Safe context required.
        INVALID_IN_STATE = 203, // Command not possible in the current FabricScope state
        NO_COMMAND_RESPONSE = 204, // Command requires a command response but none was generated
        TERMS_AND_CONDITIONS_CHANGED = 205, // Terms and Conditions were changed, requiring ACK of new UpdateToken
        MAINTENANCE_REQUIRED = 206, // Maintenance required due to state in other cluster
        /// <summary>
        /// Code 207 and above are defined here but not in StatusCode, so converting between the two
        /// enums only round-trips up to 206.
        /// </summary>
        DYNAMIC_CONSTRAINT_ERROR = 207, // The constraint that a cluster, attribute, command or event depended on failed. The device is Not Configured found state.
        ALREADY_EXISTS = 208, // Identical resource was found
        INVALID_TRANSPORT_TYPE = 209, // Command not permitted on the current message transport
    }
}
