/*
 * Mirrors the Access Control cluster state of one Matter endpoint as properties that raise change
 * notifications, and overrides the ClusterBase hooks for attribute reports, events and command
 * replies. SetAttributeCore maps each numeric attribute ID onto a property: list attributes are
 * rebuilt from JSON arrays into fresh lists of structs, and count attributes are converted to
 * ushort. HandleEvent only writes log messages for the three known event IDs and throws for any
 * other ID. ReviewFabricRestrictions sends a command tagged with a RespondableCommand member name,
 * and HandleSuccessResponse matches that same name on the reply, so the two must stay in step.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Common;
using RenriLia.Matter.Models.Events.AccessControl;
using RenriLia.Matter.Models.Structs.AccessControl;
using Newtonsoft.Json.Linq;
using BOSCommon.Log.Common;
using BOSCommon.Drivers.Matter;
using RenriLia.Matter.Models.Commands.AccessControl.Request;
using RenriLia.Matter.Models.Commands.AccessControl.Response;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Utility.SystemModel
{
    [Serializable]
    public class AccessControlCluster : ClusterBase
    {
        public const uint CLUSTER_ID_UINT = (uint)ClusterId.AccessControl;

        /// <summary>
        /// Attribute IDs decoded in SetAttributeCore; any ID not listed here reaches the default
        /// branch and throws MatterUnknownAttributeException.
        /// </summary>
        private enum AttributeId : uint
        {
            ACL = 0x0000,
            Extension = 0x0001,
            SubjectsPerAccessControlEntry = 0x0002,
            TargetsPerAccessControlEntry = 0x0003,
            AccessControlEntriesPerFabric = 0x0004,
            CommissioningARL = 0x0005,
            ARL = 0x0006,
        }

        /// <summary>
        /// Event IDs decoded in HandleEvent; any unlisted ID throws
        /// MatterUnknownClusterEventException.
        /// </summary>
        private enum EventId : uint
        {
            AccessControlEntryChanged = 0x00,
            AccessControlExtensionChanged = 0x01,
            FabricRestrictionReviewUpdate = 0x02,
        }

        /// <summary>
        /// Bit flags read from FeatureMap; for example a FeatureMap of 3 has both EXTS (1) and MNGD
        /// (2) set.
        /// </summary>
        [Flags]
        public enum Features
        {
            [Description("Extension")] EXTS = 0x01,
            [Description("Managed Device")] MNGD = 0x02
        }

        /// <summary>
        /// Names of commands whose replies this cluster handles; the member name is sent with the
        /// command and compared again in HandleSuccessResponse.
        /// </summary>
        private enum RespondableCommand : uint
        {
            ReviewFabricRestrictions,
        }

        /// <summary>
        /// Casts the base FeatureMap value to the flags enum; bits not defined in Features stay in
        /// the value but match no named flag.
        /// </summary>
        private Features SupportedFeatures => (Features)FeatureMap;

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 2;

        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => SupportedFeatures.GetFlagsDescriptionsString();

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Utility;

        /// <summary>
        /// Named as the filter property of ReviewFabricRestrictions, which is filtered on this
        /// being true, that is on the MNGD bit being set.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool SupportsManagedDevice => SupportedFeatures.HasFlag(Features.MNGD);

        /// <summary>
        /// Replaced with a new list by SetAttributeCore on every ACL report; the setter notifies
        /// only when the list reference is replaced.
        /// </summary>
        private List<AccessControlEntryStruct> _acl = new List<AccessControlEntryStruct>();
        [NodeSetting(DisplayName = "ACL")]
        public List<AccessControlEntryStruct> ACL
        {
            get => _acl;
            set { _acl = value; OnPropertyChanged(nameof(ACL)); }
        }

        private List<AccessControlExtensionStruct> _extension = new List<AccessControlExtensionStruct>();
        [NodeSetting(DisplayName = "Extension")]
        public List<AccessControlExtensionStruct> Extension
        {
            get => _extension;
            set { _extension = value; OnPropertyChanged(nameof(Extension)); }
        }

        private ushort _subjectsPerAccessControlEntry;
        [NodeSetting(DisplayName = "Subjects Per Access Control Entry", ReadOnly = true)]
        public ushort SubjectsPerAccessControlEntry
        {
            get => _subjectsPerAccessControlEntry;
            set { _subjectsPerAccessControlEntry = value; OnPropertyChanged(nameof(SubjectsPerAccessControlEntry)); }
        }

        private ushort _targetsPerAccessControlEntry;
        [NodeSetting(DisplayName = "Targets Per Acess Control Entry", ReadOnly = true)]
        public ushort TargetsPerAccessControlEntry
        {
            get => _targetsPerAccessControlEntry;
            set { _targetsPerAccessControlEntry = value; OnPropertyChanged(nameof(TargetsPerAccessControlEntry)); }
        }

        private ushort _accessControlEntriesPerFabric;
        [NodeSetting(DisplayName = "Access Control Entries Per Fabric", ReadOnly = true)]
        public ushort AccessControlEntriesPerFabric
        {
            get => _accessControlEntriesPerFabric;
            set { _accessControlEntriesPerFabric = value; OnPropertyChanged(nameof(AccessControlEntriesPerFabric)); }
        }

        private List<CommissioningAccessRestrictionEntryStruct> _commissioningARL = new List<CommissioningAccessRestrictionEntryStruct>();
        [NodeSetting(DisplayName = "Commissioning ARL", ReadOnly = true)]
        public List<CommissioningAccessRestrictionEntryStruct> CommissioningARL
        {
            get => _commissioningARL;
            set { _commissioningARL = value; OnPropertyChanged(nameof(CommissioningARL)); }
        }

        private List<AccessRestrictionEntryStruct> _arl = new List<AccessRestrictionEntryStruct>();
        [NodeSetting(DisplayName = "ARL", ReadOnly = true)]
        public List<AccessRestrictionEntryStruct> ARL
        {
            get => _arl;
            set { _arl = value; OnPropertyChanged(nameof(ARL)); }
        }

        /// <summary>
        /// Exposed as a node function filtered on SupportsManagedDevice, so it is tied to devices
        /// reporting the MNGD feature.
        /// </summary>
        [NodeFunction(DisplayName = "Review Fabric Restrictions", Hidden = true,
            FilterPropertyName = nameof(SupportsManagedDevice), FilterPropertyValue = true)]
        public void ReviewFabricRestrictions(List<AccessRestrictionEntryStruct> arl)
        {
            // Wraps the supplied restriction list into the command payload; the name sent
            // alongside it is what HandleSuccessResponse reads back to choose its handler.
            var command = new ReviewFabricRestrictionsCommand(arl);
            SendDeviceCommand(nameof(RespondableCommand.ReviewFabricRestrictions), command);
        }

        /// <summary>
        /// Passes the cluster ID and display name to ClusterBase together with the attribute values
        /// reported for this cluster.
        /// </summary>
        public AccessControlCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.AccessControl, "Access Control", attributeValueObjects) { }
        public AccessControlCluster() { }

        public override void HandleEvent(uint eventId, JToken data)
        {
            // The cast does not validate the ID; an unknown number becomes an undefined enum value
            // and falls through to the default branch.
            EventId eventIdEnum = (EventId)eventId;

            switch (eventIdEnum)
            {
                case EventId.AccessControlEntryChanged:
                    // If the payload converts to null, nothing is logged and no exception is
                    // raised, so the event is silently treated as handled.
                    var accessControlEntryChangedEvt = data.To<AccessControlEntryChangedEvent>();
                    if (accessControlEntryChangedEvt != null)
                    {
                        MatterServer.LogDeviceMessage(MessageType.Debug, ClusterPreConstantStrings.DriverName, $"Access control entry {accessControlEntryChangedEvt.ChangeType} " +
                            $"(Admin node: {accessControlEntryChangedEvt.AdminNodeID}, Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
                    }

                    break;

                case EventId.AccessControlExtensionChanged:
                    var accessControlExtensionChangedEvt = data.To<AccessControlExtensionChangedEvent>();
                    if (accessControlExtensionChangedEvt != null)
                    {
                        MatterServer.LogDeviceMessage(MessageType.Debug, ClusterPreConstantStrings.DriverName, $"Access control extension {accessControlExtensionChangedEvt.ChangeType} " +
                            $"(Admin node: {accessControlExtensionChangedEvt.AdminNodeID}, Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
                    }

                    break;

                case EventId.FabricRestrictionReviewUpdate:
                    var fabricRestrictionReviewUpdateEvt = data.To<FabricRestrictionReviewUpdateEvent>();
                    if (fabricRestrictionReviewUpdateEvt != null)
                    {
                        // Logged at Verbose rather than Debug, and only node and endpoint are
                        // reported, not the event's contents.
                        MatterServer.LogDeviceMessage(MessageType.Verbose, ClusterPreConstantStrings.DriverName, $"Access restriction review requested " +
                            $"(Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
                    }

                    break;

                default:
                    // Unknown event IDs are reported to the caller as an exception rather than
                    // ignored.
                    throw new MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");
            }
        }

        protected override void SetAttributeCore(uint attributeId, object value)
        {
            // As in HandleEvent, the cast accepts any number; only the listed IDs are handled.
            AttributeId attributeIdEnum = (AttributeId)attributeId;

            switch (attributeIdEnum)
            {
                case AttributeId.ACL:
                    // The notification is raised when the new, still empty list is assigned;
                    // entries are added to it afterwards without further notifications.
                    ACL = new List<AccessControlEntryStruct>();
                    // A null value is replaced by an empty JArray, so a null report clears the
                    // list; a value that is not a JArray, or an element that is not a JObject,
                    // makes the cast throw InvalidCastException.
                    foreach (JToken token in (JArray)value ?? new JArray())
                    {
                        AccessControlEntryStruct s = new AccessControlEntryStruct((JObject)token);
                        ACL.Add(s);
                    }
                    break;

                case AttributeId.Extension:
                    // Same rebuild pattern as ACL: assign an empty list, then add one struct per
                    // JSON object.
                    Extension = new List<AccessControlExtensionStruct>();
                    foreach (JToken token in (JArray)value ?? new JArray())
                    {
                        AccessControlExtensionStruct s = new AccessControlExtensionStruct((JObject)token);
                        Extension.Add(s);
                    }
                    break;

                // Convert.ToUInt16 turns null into 0 and throws OverflowException for negative
                // values or values above 65535.
                case AttributeId.SubjectsPerAccessControlEntry: SubjectsPerAccessControlEntry = Convert.ToUInt16(value); break;
                case AttributeId.TargetsPerAccessControlEntry: TargetsPerAccessControlEntry = Convert.ToUInt16(value); break;
                case AttributeId.AccessControlEntriesPerFabric: AccessControlEntriesPerFabric = Convert.ToUInt16(value); break;

                case AttributeId.CommissioningARL:
                    // Same rebuild pattern as ACL, using the commissioning restriction entry
                    // struct.
                    CommissioningARL = new List<CommissioningAccessRestrictionEntryStruct>();
                    foreach (JToken token in (JArray)value ?? new JArray())
                    {
                        CommissioningAccessRestrictionEntryStruct s = new CommissioningAccessRestrictionEntryStruct((JObject)token);
                        CommissioningARL.Add(s);
                    }
                    break;

                case AttributeId.ARL:
                    // Same rebuild pattern as ACL, using the access restriction entry struct.
                    ARL = new List<AccessRestrictionEntryStruct>();
                    foreach (JToken token in (JArray)value ?? new JArray())
                    {
                        AccessRestrictionEntryStruct s = new AccessRestrictionEntryStruct((JObject)token);
                        ARL.Add(s);
                    }
                    break;

                default:
                    // Unknown attribute IDs are reported as an exception so the caller sees the
                    // attribute was not applied.
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }

        public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            // Reads the command name stored on the original request, which
            // ReviewFabricRestrictions set from the RespondableCommand member name.
            string commandName = requestedCommand.GetArgument<string>(Constants.CommandName);

            if (commandName == nameof(RespondableCommand.ReviewFabricRestrictions))
            {
                // The reply is converted into its response type and the method returns without
                // changing any cluster state.
                var result = successMessage.Result.To<ReviewFabricRestrictionsResponseCommand>();
                return;
            }

            // Any other command name has no handler here and is reported as an exception.
            throw new MatterUnknownClusterSuccessResultException($"No success handler for response to device command {commandName}.");
        }
    }
}
