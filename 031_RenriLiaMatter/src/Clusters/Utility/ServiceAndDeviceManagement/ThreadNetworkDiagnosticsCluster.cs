/*
 * Keeps a local, typed copy of a Matter Thread Network Diagnostics cluster and turns raw device
 * traffic into property changes and log entries. Attribute reports arrive as a numeric id and a
 * loosely typed value, such as a number, a string, a JSON array or a JSON object. SetAttributeCore
 * converts each value into the matching property, and that property's setter raises a change
 * notification. Events reach HandleEvent, which deserialises them and only writes to the device
 * log, so they change no property. ResetCounts passes a named command to SendDeviceCommand and
 * leaves the local counter properties alone. Unknown attribute or event ids throw exceptions
 * instead of being ignored.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Log.Common;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Enums.ThreadNetworkDiagnostics;
using RenriLia.Matter.Models.Events.ThreadNetworkDiagnostics;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.ThreadNetworkDiagnostics;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement
{
    /// <summary>
    /// Represents a Matter Thread Network Diagnostics cluster.
    /// </summary>
    [Serializable]
    public class ThreadNetworkDiagnosticsCluster : ClusterBase
    {
        #region Attribute enum
        /// <summary>
        /// Numeric attribute ids that SetAttributeCore casts the incoming uint to; each member
        /// needs a matching case in that switch. An id with no member still casts, for example
        /// 0x0041, but it reaches the default branch and throws.
        /// </summary>
        private enum AttributeId
        {
            Channel = 0x0000,
            RoutingRole = 0x0001,
            NetworkName = 0x0002,
            PanId = 0x0003,
            ExtendedPanId = 0x0004,
            MeshLocalPrefix = 0x0005,
            OverrunCount = 0x0006,
            NeighborTable = 0x0007,
            RouteTable = 0x0008,
            PartitionId = 0x0009,
            Weighting = 0x000A,
            DataVersion = 0x000B,
            StableDataVersion = 0x000C,
            LeaderRouterId = 0x000D,
            DetachedRoleCount = 0x000E,
            ChildRoleCount = 0x000F,
            RouterRoleCount = 0x0010,
            LeaderRoleCount = 0x0011,
            AttachAttemptCount = 0x0012,
            PartitionIdChangeCount = 0x0013,
            BetterPartitionAttachAttemptCount = 0x0014,
            ParentChangeCount = 0x0015,
            TxTotalCount = 0x0016,
            TxUnicastCount = 0x0017,
            TxBroadcastCount = 0x0018,
            TxAckRequestedCount = 0x0019,
            TxAckedCount = 0x001A,
            TxNoAckRequestedCount = 0x001B,
            TxDataCount = 0x001C,
            TxDataPollCount = 0x001D,
            TxBeaconCount = 0x001E,
            TxBeaconRequestCount = 0x001F,
            TxOtherCount = 0x0020,
            TxRetryCount = 0x0021,
            TxDirectMaxRetryExpiryCount = 0x0022,
            TxIndirectMaxRetryExpiryCount = 0x0023,
            TxErrCcaCount = 0x0024,
            TxErrAbortCount = 0x0025,
            TxErrBusyChannelCount = 0x0026,
            RxTotalCount = 0x0027,
            RxUnicastCount = 0x0028,
            RxBroadcastCount = 0x0029,
            RxDataCount = 0x002A,
            RxDataPollCount = 0x002B,
            RxBeaconCount = 0x002C,
            RxBeaconRequestCount = 0x002D,
            RxOtherCount = 0x002E,
            RxAddressFilteredCount = 0x002F,
            RxDestAddrFilteredCount = 0x0030,
            RxDuplicatedCount = 0x0031,
            RxErrNoFrameCount = 0x0032,
            RxErrUnknownNeighborCount = 0x0033,
            RxErrInvalidSrcAddrCount = 0x0034,
            RxErrSecCount = 0x0035,
            RxErrFcsCount = 0x0036,
            RxErrOtherCount = 0x0037,
            ActiveTimestamp = 0x0038,
            PendingTimestamp = 0x0039,
            Delay = 0x003A,
            SecurityPolicy = 0x003B,
            ChannelPage0Mask = 0x003C,
            OperationalDatasetComponents = 0x003D,
            ActiveNetworkFaults = 0x003E,
            ExtAddress = 0x003F,
            Rloc16 = 0x0040
        }
        #endregion

        #region Event enum
        /// <summary>
        /// Event ids that HandleEvent casts the raw uint to; only these two values have a case, and
        /// any other id reaches the throwing default branch.
        /// </summary>
        private enum EventId
        {
            ConnectionStatus = 0x0000,
            NetworkFaultChange = 0x0001,
        }
        #endregion

        #region Feature enum
        /// <summary>
        /// Bit flags, so several features combine in one value; for example a FeatureMap of 0x5
        /// reads as PKTCNT together with MLECNT, and 0xF sets all four.
        /// </summary>
        [Flags]
        private enum Features
        {
            /// <summary>
            /// Packet Counts
            /// </summary>
            [Description("Packet Counts")]
            PKTCNT = 0x1,

            /// <summary>
            /// Error Counts
            /// </summary>
            [Description("Error Counts")]
            ERRCNT = 0x2,

            /// <summary>
            /// MLE Counts
            /// </summary>
            [Description("MLE Counts")]
            MLECNT = 0x4,

            /// <summary>
            /// MAC Counts
            /// </summary>
            [Description("MAC Counts")]
            MACCNT = 0x8
        }

        /// <summary>
        /// Reinterprets the base class's FeatureMap as these flags with a plain cast; bits that no
        /// member defines are kept in the value as unnamed bits.
        /// </summary>
        private Features SupportedFeatures => (Features)FeatureMap;
        #endregion

        #region Attributes
        /// <summary>
        /// A fixed revision number that this implementation reports; it is a constant and is not
        /// read from the device.
        /// </summary>
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 3;

        /// <summary>
        /// Computed again from SupportedFeatures on every read, so it follows the current
        /// FeatureMap; it has no setter and therefore raises no change notification of its own.
        /// </summary>
        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

        /// <summary>
        /// A constant classification of this cluster, hidden from display.
        /// </summary>
        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Utility;

        /// <summary>
        /// Like every stored attribute below, this uses the field-backed setter, which raises
        /// OnPropertyChanged on every assignment, even when the new value equals the old one. Null
        /// here means the device reported null for the attribute.
        /// </summary>
        [NodeSetting(DisplayName = "Channel", ReadOnly = true)]
        public ushort? Channel { get; set { field = value; OnPropertyChanged(); } }

        /// <summary>
        /// Holds the raw byte converted to RoutingRoleEnum; a number with no named member is still
        /// stored, as an unnamed enum value.
        /// </summary>
        [NodeSetting(DisplayName = "Routing Role", ReadOnly = true)]
        public RoutingRoleEnum? RoutingRole { get; set { field = value; OnPropertyChanged(); } }

        /// <summary>
        /// Filled by a direct string cast in SetAttributeCore, so a reported null becomes null
        /// here.
        /// </summary>
        [NodeSetting(DisplayName = "Network Name", ReadOnly = true)]
        public string NetworkName { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Pan Id", ReadOnly = true)]
        public ushort? PanId { get; set { field = value; OnPropertyChanged(); } }

        /// <summary>
        /// Filled through TypeHelper.ConvertToUnsignedLong and not through Convert, unlike most
        /// numeric attributes here.
        /// </summary>
        [NodeSetting(DisplayName = "Extended Pan Id", ReadOnly = true)]
        public ulong? ExtendedPanId { get; set { field = value; OnPropertyChanged(); } }

        /// <summary>
        /// Stored as text exactly as it was received, with no parsing into an address form.
        /// </summary>
        [NodeSetting(DisplayName = "Mesh Local Prefix", ReadOnly = true)]
        public string MeshLocalPrefix { get; set { field = value; OnPropertyChanged(); } }

        /// <summary>
        /// Not nullable: Convert.ToUInt64 turns a null report into 0, so the value is never null,
        /// unlike the nullable attributes around it.
        /// </summary>
        [NodeSetting(DisplayName = "Overrun Count", ReadOnly = true)]
        public ulong OverrunCount { get; set { field = value; OnPropertyChanged(); } }

        /// <summary>
        /// Starts as an empty list, so it is never null before the first report; each report
        /// replaces the whole list instead of updating its entries.
        /// </summary>
        [NodeSetting(DisplayName = "Neighbor Tabel", ReadOnly = true)]
        public List<NeighborTableStruct> NeighborTable { get; set { field = value; OnPropertyChanged(); } } = [];

        /// <summary>
        /// Same replace-on-report handling as NeighborTable, built from one JSON object per route
        /// entry.
        /// </summary>
        [NodeSetting(DisplayName = "Route Table", ReadOnly = true)]
        public List<RouteTableStruct> RouteTable { get; set { field = value; OnPropertyChanged(); } } = [];

        /// <summary>
        /// Nullable, so a null report clears it instead of storing 0.
        /// </summary>
        [NodeSetting(DisplayName = "Partition Id", ReadOnly = true)]
        public uint? PartitionId { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Weighting", ReadOnly = true)]
        public ushort? Weighting { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Data Version", ReadOnly = true)]
        public ushort? DataVersion { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Stable Data Version", ReadOnly = true)]
        public ushort? StableDataVersion { get; set { field = value; OnPropertyChanged(); } }

        /// <summary>
        /// A byte, so a reported value above 255 throws OverflowException during conversion instead
        /// of being stored.
        /// </summary>
        [NodeSetting(DisplayName = "Leader Router Id", ReadOnly = true)]
        public byte? LeaderRouterId { get; set { field = value; OnPropertyChanged(); } }

        /// <summary>
        /// The role and attach counters are ushort; Convert.ToUInt16 maps null to 0 and throws
        /// OverflowException for negative values or values above 65535.
        /// </summary>
        [NodeSetting(DisplayName = "Detached Role Count", ReadOnly = true)]
        public ushort DetachedRoleCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Child Role Count", ReadOnly = true)]
        public ushort ChildRoleCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Router Role Count", ReadOnly = true)]
        public ushort RouterRoleCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Leader Role Count", ReadOnly = true)]
        public ushort LeaderRoleCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Attach Attempt Count", ReadOnly = true)]
        public ushort AttachAttemptCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Partition Id Change Count", ReadOnly = true)]
        public ushort PartitionIdChangeCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Better Partition Attach Attempt Count", ReadOnly = true)]
        public ushort BetterPartitionAttachAttemptCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Parent Change Count", ReadOnly = true)]
        public ushort ParentChangeCount { get; set { field = value; OnPropertyChanged(); } }

        /// <summary>
        /// The Tx and Rx counters are uint; a null report becomes 0, and a value outside 0 to
        /// 4294967295 throws during conversion.
        /// </summary>
        [NodeSetting(DisplayName = "Tx Total Count", ReadOnly = true)]
        public uint TxTotalCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Tx Unicast Count", ReadOnly = true)]
        public uint TxUnicastCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Tx Broadcast Count", ReadOnly = true)]
        public uint TxBroadcastCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Tx Ack Requested Count", ReadOnly = true)]
        public uint TxAckRequestedCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Tx Acked Count", ReadOnly = true)]
        public uint TxAckedCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Tx No Ack Requested Count", ReadOnly = true)]
        public uint TxNoAckRequestedCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Tx Data Count", ReadOnly = true)]
        public uint TxDataCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Tx Data Poll Count", ReadOnly = true)]
        public uint TxDataPollCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Tx Beacon Count", ReadOnly = true)]
        public uint TxBeaconCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Tx Beacon Request Count", ReadOnly = true)]
        public uint TxBeaconRequestCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Tx Other Count", ReadOnly = true)]
        public uint TxOtherCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Tx Retry Count", ReadOnly = true)]
        public uint TxRetryCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Tx Direct Max Retry Expiry Count", ReadOnly = true)]
        public uint TxDirectMaxRetryExpiryCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Tx Indirect Max Retry Expiry Count", ReadOnly = true)]
        public uint TxIndirectMaxRetryExpiryCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Tx Error Cca Count", ReadOnly = true)]
        public uint TxErrCcaCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Tx Error Abort Count", ReadOnly = true)]
        public uint TxErrAbortCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Tx Error Busy Channel Count", ReadOnly = true)]
        public uint TxErrBusyChannelCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Rx Total Count", ReadOnly = true)]
        public uint RxTotalCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Rx Unicast Count", ReadOnly = true)]
        public uint RxUnicastCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Rx Broadcast Count", ReadOnly = true)]
        public uint RxBroadcastCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Rx Data Count", ReadOnly = true)]
        public uint RxDataCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Rx Data Poll Count", ReadOnly = true)]
        public uint RxDataPollCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Rx Beacon Count", ReadOnly = true)]
        public uint RxBeaconCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Rx Beacon Request Count", ReadOnly = true)]
        public uint RxBeaconRequestCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Rx Other Count", ReadOnly = true)]
        public uint RxOtherCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Rx Address Filtered Count", ReadOnly = true)]
        public uint RxAddressFilteredCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Rx Dest Addr Filtered Count", ReadOnly = true)]
        public uint RxDestAddrFilteredCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Rx Duplicated Count", ReadOnly = true)]
        public uint RxDuplicatedCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Rx Error No Frame Count", ReadOnly = true)]
        public uint RxErrNoFrameCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Rx Error Unknown Neightbor Count", ReadOnly = true)]
        public uint RxErrUnknownNeighborCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Rx Error Invalid Src Addr Count", ReadOnly = true)]
        public uint RxErrInvalidSrcAddrCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Rx Error Sec Count", ReadOnly = true)]
        public uint RxErrSecCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Rx Error Fcs Count", ReadOnly = true)]
        public uint RxErrFcsCount { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Rx Error Other Count", ReadOnly = true)]
        public uint RxErrOtherCount { get; set { field = value; OnPropertyChanged(); } }

        /// <summary>
        /// Nullable ulong; null from the device is stored as null and does not become 0.
        /// </summary>
        [NodeSetting(DisplayName = "Active Timestamp", ReadOnly = true)]
        public ulong? ActiveTimestamp { get; set { field = value; OnPropertyChanged(); } }

        [NodeSetting(DisplayName = "Pending Timestamp", ReadOnly = true)]
        public ulong? PendingTimestamp { get; set { field = value; OnPropertyChanged(); } }

        /// <summary>
        /// Nullable uint, converted only when the value is present.
        /// </summary>
        [NodeSetting(DisplayName = "Delay", ReadOnly = true)]
        public uint? Delay { get; set { field = value; OnPropertyChanged(); } }

        /// <summary>
        /// Stays null until the first non-null report; a later null report leaves the previous
        /// object in place rather than clearing it.
        /// </summary>
        [NodeSetting(DisplayName = "Security Policy", ReadOnly = true)]
        public SecurityPolicy SecurityPolicy { get; set { field = value; OnPropertyChanged(); } }

        /// <summary>
        /// Stored as the reported text with a direct string cast, and not interpreted as a bit mask
        /// here.
        /// </summary>
        [NodeSetting(DisplayName = "Channel Page 0 Mask", ReadOnly = true)]
        public string ChannelPage0Mask { get; set { field = value; OnPropertyChanged(); } }

        /// <summary>
        /// Same handling as SecurityPolicy: it is built from a JSON object and is not replaced when
        /// the report is null.
        /// </summary>
        [NodeSetting(DisplayName = "Operational Dataset Components", ReadOnly = true)]
        public OperationalDatasetComponents OperationalDatasetComponents { get; set { field = value; OnPropertyChanged(); } }

        /// <summary>
        /// Fully qualified so that it uses the ThreadNetworkDiagnostics fault enum; each report
        /// rebuilds the list from raw byte values.
        /// </summary>
        [NodeSetting(DisplayName = "Active Network Faults", ReadOnly = true)]
        public List<Models.Enums.ThreadNetworkDiagnostics.NetworkFaultEnum> ActiveNetworkFaults { get; set { field = value; OnPropertyChanged(); } } = [];

        /// <summary>
        /// Converted through TypeHelper.ConvertToUnsignedLong, the same path as ExtendedPanId.
        /// </summary>
        [NodeSetting(DisplayName = "Ext Address", ReadOnly = true)]
        public ulong? ExtAddress { get; set { field = value; OnPropertyChanged(); } }

        /// <summary>
        /// Nullable ushort; values above 65535 throw during conversion.
        /// </summary>
        [NodeSetting(DisplayName = "Rloc 16", ReadOnly = true)]
        public ushort? Rloc16 { get; set { field = value; OnPropertyChanged(); } }
        #endregion

        #region Commands
        /// <summary>
        /// Exposed as a callable node function; the call has no parameters and returns no result.
        /// </summary>
        [NodeFunction(DisplayName = "Reset Counts")]
        public void ResetCounts()
        {
            // Sends the command by name with no arguments; the local counter properties keep their
            // values until new attribute values pass through SetAttributeCore.
            SendDeviceCommand("ResetCounts", null, null);
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Passes the cluster id, a display name and the initial attribute list to ClusterBase;
        /// whatever the base does with that list decides the starting state.
        /// </summary>
        public ThreadNetworkDiagnosticsCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.ThreadNetworkDiagnostics, "Thread Network Diagnostics", attributeValueObjects)
        { }

        /// <summary>
        /// Initializes a new Matter Thread Network Diagnostics cluster instance.
        /// </summary>
        public ThreadNetworkDiagnosticsCluster()
        { }
        #endregion

        #region Event handling
        /// <summary>
        /// Handles a device event by casting its id to EventId and deserialising the payload into
        /// the matching event model. Both known events only produce log messages tagged with the
        /// node and endpoint ids. Any other id throws, so the caller has to handle
        /// MatterUnknownClusterEventException.
        /// </summary>
        public override void HandleEvent(uint eventId, JToken data)
        {
            // The cast never fails on its own; ids with no EventId member fall through to the
            // default branch.
            switch ((EventId)eventId)
            {
                case EventId.ConnectionStatus:
                    // The result of the conversion is checked for null before use, and a null
                    // result is skipped with no log entry.
                    ConnectionStatusEvent connectionStatusEvent = data.To<ConnectionStatusEvent>();

                    // Logged at Information level and only when the payload converted; the
                    // connection status goes into the message through its string form.
                    if (connectionStatusEvent is not null)
                        MatterServer.LogDeviceMessage(MessageType.Information, "Matter Driver", $"Thread connection status: {connectionStatusEvent.ConnectionStatus} (Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
                    break;

                case EventId.NetworkFaultChange:
                    // Deserialised with the ThreadNetworkDiagnostics event type, so fault values
                    // are read with this cluster's fault enum.
                    Models.Events.ThreadNetworkDiagnostics.NetworkFaultChangeEvent networkFaultChangeEvent = data.To<Models.Events.ThreadNetworkDiagnostics.NetworkFaultChangeEvent>();

                    // A null conversion result is skipped silently, just as with ConnectionStatus.
                    if (networkFaultChangeEvent is not null)
                    {
                        // Joins the current faults by their ToString form; for example two faults
                        // give "A, B", and an empty list gives the literal "None".
                        string currentNetworkFaultsJoined = networkFaultChangeEvent.Current.Count > 0
                            ? string.Join(", ", networkFaultChangeEvent.Current)
                            : "None";

                        // Logged at Warning level whenever the event converts, including when the
                        // current fault list is empty and the text reads "None".
                        MatterServer.LogDeviceMessage(MessageType.Warning, "Matter Driver", $"Thread network faults: {currentNetworkFaultsJoined} (Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
                    }
                    break;

                default:
                    // Stops on ids this cluster does not handle instead of dropping the event, and
                    // the message includes the raw id.
                    throw new MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");
            }
        }
        #endregion

        #region SetAttribute
        /// <summary>
        /// Converts one reported attribute value and stores it in its typed property. Nullable
        /// attributes map null to null, while non-nullable counters go through Convert, which turns
        /// null into 0. List attributes are rebuilt from JSON arrays, and struct attributes from
        /// JSON objects. An id with no case throws MatterUnknownAttributeException.
        /// </summary>
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            // Ids beyond the enum still cast and are rejected only by the default branch.
            switch ((AttributeId)attributeId)
            {
                case AttributeId.Channel:
                    // Example: a reported 15, which may arrive as a long, becomes ushort 15, while
                    // 70000 throws OverflowException.
                    Channel = value == null ? null : Convert.ToUInt16(value);
                    break;

                case AttributeId.RoutingRole:
                    // Converted to a byte before the enum cast; for example 3 becomes
                    // RoutingRoleEnum value 3 whether or not that value is named, and 300 throws
                    // OverflowException.
                    RoutingRole = value == null ? null : (RoutingRoleEnum)Convert.ToByte(value);
                    break;

                case AttributeId.NetworkName:
                    // A direct cast: null is stored as null, and a value that is not a string
                    // throws InvalidCastException.
                    NetworkName = (string)value;
                    break;

                case AttributeId.PanId:
                    PanId = value == null ? null : Convert.ToUInt16(value);
                    break;

                case AttributeId.ExtendedPanId:
                    // The null handling and type checks are left to TypeHelper here, with no
                    // explicit null test in this branch.
                    ExtendedPanId = TypeHelper.ConvertToUnsignedLong(value);
                    break;

                case AttributeId.MeshLocalPrefix:
                    MeshLocalPrefix = (string)value;
                    break;

                case AttributeId.OverrunCount:
                    // No null test here, so a null report stores 0.
                    OverrunCount = Convert.ToUInt64(value);
                    break;

                case AttributeId.NeighborTable:
                    // A new list is assigned first, so a null report leaves the table empty. The
                    // setter's change notification fires on this assignment, while the list is
                    // still empty, and the Add calls that follow raise no further notification.
                    NeighborTable = [];

                    // A null value loops over an empty collection. Each element is cast to
                    // JObject, so an array element that is not an object throws
                    // InvalidCastException partway through, leaving the entries added before it in
                    // place.
                    foreach (JObject jObject in (JArray)value ?? [])
                    {
                        // Each table entry is built from its own JSON object by the struct's
                        // constructor.
                        NeighborTableStruct neighborTable = new(jObject);
                        NeighborTable.Add(neighborTable);
                    }
                    break;

                case AttributeId.RouteTable:
                    // Rebuilt the same way as NeighborTable, with the same notification timing
                    // when the new list is assigned.
                    RouteTable = [];

                    // The same null and element-type rules apply as for the neighbor table.
                    foreach (JObject jObject in (JArray)value ?? [])
                    {
                        RouteTableStruct routeTable = new(jObject);
                        RouteTable.Add(routeTable);
                    }
                    break;

                case AttributeId.PartitionId:
                    // Null stays null; any other value goes through Convert.ToUInt32 and throws if
                    // it falls outside the uint range.
                    PartitionId = value == null ? null : Convert.ToUInt32(value);
                    break;

                case AttributeId.Weighting:
                    Weighting = value == null ? null : Convert.ToUInt16(value);
                    break;

                case AttributeId.DataVersion:
                    DataVersion = value == null ? null : Convert.ToUInt16(value);
                    break;

                case AttributeId.StableDataVersion:
                    StableDataVersion = value == null ? null : Convert.ToUInt16(value);
                    break;

                case AttributeId.LeaderRouterId:
                    // Null stays null; values outside 0 to 255 throw OverflowException.
                    LeaderRouterId = value == null ? null : Convert.ToByte(value);
                    break;

                case AttributeId.DetachedRoleCount:
                    // The counter branches from here on have no null test, so a null report resets
                    // the stored count to 0.
                    DetachedRoleCount = Convert.ToUInt16(value);
                    break;

                case AttributeId.ChildRoleCount:
                    ChildRoleCount = Convert.ToUInt16(value);
                    break;

                case AttributeId.RouterRoleCount:
                    RouterRoleCount = Convert.ToUInt16(value);
                    break;

                case AttributeId.LeaderRoleCount:
                    LeaderRoleCount = Convert.ToUInt16(value);
                    break;

                case AttributeId.AttachAttemptCount:
                    AttachAttemptCount = Convert.ToUInt16(value);
                    break;

                case AttributeId.PartitionIdChangeCount:
                    PartitionIdChangeCount = Convert.ToUInt16(value);
                    break;

                case AttributeId.BetterPartitionAttachAttemptCount:
                    BetterPartitionAttachAttemptCount = Convert.ToUInt16(value);
                    break;

                case AttributeId.ParentChangeCount:
                    ParentChangeCount = Convert.ToUInt16(value);
                    break;

                case AttributeId.TxTotalCount:
                    // Example: a reported 1234 becomes uint 1234; a negative value or one above
                    // 4294967295 throws OverflowException.
                    TxTotalCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.TxUnicastCount:
                    TxUnicastCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.TxBroadcastCount:
                    TxBroadcastCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.TxAckRequestedCount:
                    TxAckRequestedCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.TxAckedCount:
                    TxAckedCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.TxNoAckRequestedCount:
                    TxNoAckRequestedCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.TxDataCount:
                    TxDataCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.TxDataPollCount:
                    TxDataPollCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.TxBeaconCount:
                    TxBeaconCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.TxBeaconRequestCount:
                    TxBeaconRequestCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.TxOtherCount:
                    TxOtherCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.TxRetryCount:
                    TxRetryCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.TxDirectMaxRetryExpiryCount:
                    TxDirectMaxRetryExpiryCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.TxIndirectMaxRetryExpiryCount:
                    TxIndirectMaxRetryExpiryCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.TxErrCcaCount:
                    TxErrCcaCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.TxErrAbortCount:
                    TxErrAbortCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.TxErrBusyChannelCount:
                    TxErrBusyChannelCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.RxTotalCount:
                    RxTotalCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.RxUnicastCount:
                    RxUnicastCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.RxBroadcastCount:
                    RxBroadcastCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.RxDataCount:
                    RxDataCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.RxDataPollCount:
                    RxDataPollCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.RxBeaconCount:
                    RxBeaconCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.RxBeaconRequestCount:
                    RxBeaconRequestCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.RxOtherCount:
                    RxOtherCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.RxAddressFilteredCount:
                    RxAddressFilteredCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.RxDestAddrFilteredCount:
                    RxDestAddrFilteredCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.RxDuplicatedCount:
                    RxDuplicatedCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.RxErrNoFrameCount:
                    RxErrNoFrameCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.RxErrUnknownNeighborCount:
                    RxErrUnknownNeighborCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.RxErrInvalidSrcAddrCount:
                    RxErrInvalidSrcAddrCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.RxErrSecCount:
                    RxErrSecCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.RxErrFcsCount:
                    RxErrFcsCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.RxErrOtherCount:
                    RxErrOtherCount = Convert.ToUInt32(value);
                    break;

                case AttributeId.ActiveTimestamp:
                    // Null stays null, and any other value is widened to ulong.
                    ActiveTimestamp = value == null ? null : Convert.ToUInt64(value);
                    break;

                case AttributeId.PendingTimestamp:
                    PendingTimestamp = value == null ? null : Convert.ToUInt64(value); ;
                    break;

                case AttributeId.Delay:
                    // Null stays null, and any other value is converted to uint.
                    Delay = value == null ? null : Convert.ToUInt32(value); ;
                    break;

                case AttributeId.SecurityPolicy:
                    // Only a non-null value replaces the stored policy; a null report leaves the
                    // old object in place, and a value that is not a JObject throws
                    // InvalidCastException.
                    if (value is not null)
                        SecurityPolicy = new(((JObject)value));
                    break;

                case AttributeId.ChannelPage0Mask:
                    // A direct string cast, so null is stored as null.
                    ChannelPage0Mask = (string)value;
                    break;

                case AttributeId.OperationalDatasetComponents:
                    // The same rule as SecurityPolicy: a null report keeps the earlier object.
                    if (value is not null)
                        OperationalDatasetComponents = new(((JObject)value));
                    break;

                case AttributeId.ActiveNetworkFaults:
                    // Replaced with an empty list before it is filled, so a null report clears
                    // every fault; the change notification fires here, before any fault is added.
                    ActiveNetworkFaults = [];

                    // Iterates raw tokens rather than objects, because this array holds plain
                    // numbers.
                    foreach (JToken jToken in (JArray)value ?? [])
                    {
                        // Each token must be a JValue that converts to a byte; for example the
                        // array [1, 3] yields a two-item list holding fault values 1 and 3.
                        byte networkFaultEnumValue = ((JValue)jToken).Value<byte>();
                        ActiveNetworkFaults.Add((Models.Enums.ThreadNetworkDiagnostics.NetworkFaultEnum)networkFaultEnumValue);
                    }
                    break;

                case AttributeId.ExtAddress:
                    // The same converter as ExtendedPanId.
                    ExtAddress = TypeHelper.ConvertToUnsignedLong(value);
                    break;

                case AttributeId.Rloc16:
                    // Null stays null; values above 65535 throw.
                    Rloc16 = value == null ? null : Convert.ToUInt16(value);
                    break;

                default:
                    // Rejects ids this cluster does not list, including any id above 0x0040, and
                    // includes the raw id in the message.
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
        #endregion
    }
}
