/*
 * Shared base for Matter cluster nodes. It holds the cluster's identity, its global attributes
 * (revision, feature map, attribute, event and command lists, fabric index) and the raw attribute
 * values it was created with. In OnInit it builds the cluster's MatterPath from the parent node
 * and endpoint, then replays those raw values through ParseAttributes. ParseAttributes routes
 * global IDs to SetGlobalAttribute and all other IDs to the subclass's SetAttributeCore, logging
 * failures instead of throwing them. Outgoing traffic goes through SendDeviceCommand and
 * WriteAttribute, and both stop early when setter actions are disabled or a bridged endpoint is
 * unreachable.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Interfaces;
using BOSCommon.Log.Common;
using BOSCommon.Log.Data;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Clusters.Common
{
    [Serializable]
    [NodeInfo(DisplayName = "Matter Cluster", Icon = "MatterWhite.svg", Info = "Matter cluster.")]
    public abstract class ClusterBase : NodeBase, ICluster, IHideable
    {
        /// <summary>
        /// IDs that ParseAttributes treats as global. Any ID defined here, including 0xFE, bypasses
        /// SetAttributeCore.
        /// </summary>
        private enum GlobalAttributes : uint
        {
            ClusterRevision = 0xFFFD,
            FeatureMap = 0xFFFC,
            AttributeList = 0xFFFB,
            EventList = 0xFFFA,
            AcceptedCommandList = 0xFFF9,
            GeneratedCommandList = 0xFFF8,
            FabricIndex = 0xFE
        }

        private ClusterId _id;
        [NodeSetting(DisplayName = "Cluster Id", Category = "Info", ReadOnly = true)]
        public ClusterId Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        /// <summary>
        /// Node name defined by Matter specification
        /// </summary>
        private string _name = string.Empty;
        [NodeSetting(DisplayName = "Cluster Name", Category = "Info", ReadOnly = true, Hidden = true)]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        [NodeSetting(DisplayName = "Matter Path", Category = "Info", ReadOnly = true, Hidden = true)]
        public string MatterPathString => $"{MatterPath}";

        /// <summary>
        /// Raw values passed to the constructor. OnInit replays them, and GetDataSnapshot copies
        /// them.
        /// </summary>
        public readonly List<AttributeValueObject> AttributeValueObjects = [];

        /// <summary>
        /// Tests a bit mask against FeatureMap. For example, FeatureMap 0x05 with featureBit 0x04
        /// gives true, and with 0x02 gives false.
        /// </summary>
        protected bool HasFeature(uint featureBit) => (FeatureMap & featureBit) != 0;
        /// <summary>
        /// Both checks read lists filled from the global AttributeList and AcceptedCommandList
        /// values, so they return false until those values are applied.
        /// </summary>
        protected bool HasAttribute(uint attributeId) => AttributeList.Contains(attributeId);
        protected bool HasCommand(uint commandId) => AcceptedCommandList.Contains(commandId);

        /// <summary>
        /// Revision this code implements. SetGlobalAttribute compares it with the revision the
        /// device reports.
        /// </summary>
        public abstract ushort BOSSupportedClusterRevision { get; }
        public abstract ClusterType ClusterType { get; }

        private ushort _clusterDeviceSupportedRevision;
        [NodeSetting(DisplayName = "Device Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public ushort DeviceClusterRevision
        {
            get
            {
                return _clusterDeviceSupportedRevision;
            }
            set
            {
                _clusterDeviceSupportedRevision = value;
                OnPropertyChanged(nameof(DeviceClusterRevision));
            }
        }

        private uint _featureMap;
        [NodeSetting(DisplayName = "Feature Map", Category = "Info", Hidden = true, ReadOnly = true)]
        public uint FeatureMap
        {
            get
            {
                return _featureMap;
            }
            set
            {
                _featureMap = value;
                OnPropertyChanged(nameof(FeatureMap));
            }
        }

        private List<uint> _attributeList = [];

        [NodeSetting(DisplayName = "Attribute List", Category = "Info", ReadOnly = true, Hidden = true)]
        public List<uint> AttributeList
        {
            get
            {
                return _attributeList;
            }
            set
            {
                _attributeList = value;
                OnPropertyChanged(nameof(AttributeList));
            }
        }

        private List<uint> _eventList = [];
        [NodeSetting(DisplayName = "Event List", Category = "Info", ReadOnly = true, Hidden = true)]
        public List<uint> EventList
        {
            get
            {
                return _eventList;
            }
            set
            {
                _eventList = value;
                OnPropertyChanged(nameof(EventList));
            }
        }

        private List<uint> _acceptedCommandList = [];
        [NodeSetting(DisplayName = "Accepted Command List", Category = "Info", ReadOnly = true, Hidden = true)]
        public List<uint> AcceptedCommandList
        {
            get
            {
                return _acceptedCommandList;
            }
            set
            {
                _acceptedCommandList = value;
                OnPropertyChanged(nameof(AcceptedCommandList));
            }
        }

        private List<uint> _generatedCommandList = [];
        [NodeSetting(DisplayName = "Generated Command List", Category = "Info", ReadOnly = true, Hidden = true)]
        public List<uint> GeneratedCommandList
        {
            get
            {
                return _generatedCommandList;
            }
            set
            {
                _generatedCommandList = value;
                OnPropertyChanged(nameof(GeneratedCommandList));
            }
        }

        private byte _fabricIndex;
        [NodeSetting(DisplayName = "Fabric Index", Category = "Info", ReadOnly = true, Hidden = true)]
        public byte FabricIndex
        {
            get
            {
                return _fabricIndex;
            }
            set
            {
                _fabricIndex = value;
                OnPropertyChanged(nameof(FabricIndex));
            }
        }

        private MatterPath _matterPath;
        [NodeSetting(DisplayName = "Matter Path", Hidden = true)]
        public MatterPath MatterPath
        {
            get
            {
                return _matterPath;
            }
            // Only OnInit assigns the path. The setter also raises a change for MatterPathString,
            // which is derived from this value.
            private set
            {
                _matterPath = value;
                OnPropertyChanged(nameof(MatterPathString));
                OnPropertyChanged(nameof(MatterPath));
            }
        }

        /// <summary>
        /// Only stores the values; nothing is parsed until OnInit runs.
        /// </summary>
        protected ClusterBase(ClusterId clusterId, string name, List<AttributeValueObject> attributeValueObjects)
        {
            Id = clusterId;
            Name = name;
            AttributeValueObjects = attributeValueObjects;
        }

#pragma warning disable CS8618
        // For serialization
        protected ClusterBase() { }
#pragma warning restore CS8618

        /// <summary>
        /// base.OnInit runs first. The path is then built from the parent node ID, a null second
        /// part, the endpoint ID and this cluster ID, and only after that are the stored attribute
        /// values applied.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();
            MatterPath = new MatterPath(MatterNode.Id, null, MatterEndpoint.Id, Id);
            ParseAttributes(AttributeValueObjects);
        }

		/// <summary>
		/// Each of these looks up Host's parent object on every access rather than caching it. The
		/// server and node may be null, which callers handle with ?. or !.
		/// </summary>
		public MatterServer? MatterServer => Host.GetParentObject(typeof(MatterServer)) as MatterServer;
		public MatterNode? MatterNode => Host.GetParentObject(typeof(MatterNode)) as MatterNode;
		public MatterEndpoint MatterEndpoint => Host.GetParentObject(typeof(MatterEndpoint)) as MatterEndpoint;

		/// <summary>
		/// Handles the incoming Matter event.
		/// </summary>
		/// <param name="eventId">Event ID.</param>
		/// <param name="data">Payload of the event as a JSON token.</param>
		public virtual void HandleEvent(uint eventId, JToken data) { }

        /// <summary>
        /// No-op hooks for subclasses that need to react to command results.
        /// </summary>
        public virtual void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand) { }
        public virtual void HandleErrorResponse(ErrorResultMessage errorMessage, CommandMessage requestedCommand) { }

		/// <summary>
		/// Sends the general Matter command to the server through driver.
		/// </summary>
		/// <param name="commandName">Name of the command on the device.</param>
		/// <param name="payload">Command payload sent.</param>
		public void SendDeviceCommand(string commandName, object? command = null, int? actionTimeoutMs = default)
		{
			// Commands are dropped without any log while setter actions are disabled.
			if (!PropertiesSetterActionEnabled) return;

			// For a bridged endpoint marked unreachable, a warning is logged and no command is
			// sent.
			if (MatterEndpoint is BridgedDeviceMatterEndpoint bridgedDeviceEndpoint && !bridgedDeviceEndpoint.Reachable)
			{
				MatterServer?.LogDeviceMessage(MessageType.Warning, "Matter Driver", $"Bridged device {bridgedDeviceEndpoint.ProductName} (Endpoint: {bridgedDeviceEndpoint.Id}) is not reachable, cannot send command {commandName}.");
				return;
			}

			// The command is addressed by this cluster's MatterPath. If there is no server parent,
			// nothing is sent.
			MatterServer?.SendDeviceCommand(MatterPath, commandName, command, actionTimeoutMs);
		}

		/// <summary>
		/// Sends the general Matter write message to the server through driver.
		/// </summary>
		/// <param name="attributeId">Attribute ID.</param>
		/// <param name="value">Value to write to the attribute.</param>
		public void WriteAttribute(uint attributeId, object value)
        {
            // With setter actions disabled, the value is applied locally instead of written to the
            // device, but only if the device listed that ID in AttributeList; otherwise it is
            // dropped.
            if (!PropertiesSetterActionEnabled)
            {
                // if attribute wants to be set, set it directly
                if (HasAttribute(attributeId))
                    SetAttributeCore(attributeId, value);
                return;
            }

            if (MatterEndpoint is BridgedDeviceMatterEndpoint bridgedDeviceEndpoint && !bridgedDeviceEndpoint.Reachable)
            {
                MatterServer?.LogDeviceMessage(MessageType.Warning, "Matter Driver", $"Bridged device {bridgedDeviceEndpoint.ProductName} (Endpoint: {bridgedDeviceEndpoint.Id}) is not reachable, cannot write attribute {attributeId}.");
                return;
            }

            // The path format is endpoint/cluster/attribute in decimal. For example, endpoint 1,
            // cluster ID 6 and attribute 0 give "1/6/0".
            string path = $"{MatterEndpoint.Id}/{(uint)Id}/{attributeId}";
			MatterNode!.WriteAttribute(path, value);
		}

        /// <summary>
        /// Send non-default value attributes to set them to cluster node.
        /// </summary>
        /// <param name="attributeValueObjects">List of attributes.</param>
        public void ParseAttributes(List<AttributeValueObject> attributeValueObjects)
        {
            // Values are applied in list order, and one bad entry does not stop the rest.
            // Parse-error objects are logged at debug level and skipped, and both setters catch
            // their own exceptions.
            foreach (AttributeValueObject attributeValueObject in attributeValueObjects)
            {
                if (IsValueParseErrorObject(attributeValueObject.Value, out ParseErrorObject? parseObject))
                {
                    MatterServer?.LogDebugMessage(DebugLogSourceType.Matter, $"Matter sent over ParseErrorObject attribute value (Cluster: {Id.ToString()}, AttributeId: {attributeValueObject.AttributeId}, Reason: {parseObject!.Reason})");
                    continue;
                }

                // Enum.IsDefined on the uint ID picks the route. For example, 0xFFFC reaches
                // SetGlobalAttribute, while 0x0000 goes to the subclass through SetAttribute.
                if (Enum.IsDefined(typeof(GlobalAttributes), attributeValueObject.AttributeId))
                    SetGlobalAttribute(attributeValueObject.AttributeId, attributeValueObject.Value);
                else
                    SetAttribute(attributeValueObject.AttributeId, attributeValueObject.Value);
            }
        }

        /// <summary>
        /// Wraps SetAttributeCore so that a conversion error or an unknown ID is logged at debug
        /// level instead of propagating; the property keeps its previous value.
        /// </summary>
        public void SetAttribute(uint attributeId, object value)
        {
            try
            {
                SetAttributeCore(attributeId, value);
            }
            catch (Exception e)
            {
                MatterServer?.LogDebugMessage(DebugLogSourceType.Exception, $"Failed to set attribute (cluster: {Id}, attributeId: {attributeId}).", e.Message);
            }
        }

        /// <summary>
        /// Subclasses map their own attribute IDs to typed properties here and may throw for IDs
        /// they do not handle.
        /// </summary>
        protected abstract void SetAttributeCore(uint attributeId, object value);

        private void SetGlobalAttribute(uint attributeId, object value)
        {
            try
            {
                GlobalAttributes globalAttribute = (GlobalAttributes)attributeId;
                switch (globalAttribute)
                {
                    case GlobalAttributes.ClusterRevision:
                        // Convert.ToUInt16 throws for values outside 0 to 65535, and the catch
                        // below logs that.
                        DeviceClusterRevision = Convert.ToUInt16(value);

                        // Only a device revision above BOSSupportedClusterRevision is logged. A
                        // device at revision 3 against a supported 2 produces the message; a
                        // device at 1 does not.
                        if (BOSSupportedClusterRevision < DeviceClusterRevision)
                            MatterServer?.LogDebugMessage(DebugLogSourceType.BOS, $"Node with ID: {MatterNode!.Id} implements cluster {Name} that has cluster revision ({DeviceClusterRevision}) higher than BOS supported revision ({BOSSupportedClusterRevision}), some features might be missing.");
                        break;
                    case GlobalAttributes.FeatureMap:
                        FeatureMap = Convert.ToUInt32(value);
                        break;
                    case GlobalAttributes.AttributeList:
                        // Each list is replaced with a new empty one before filling, so the change
                        // notification fires on assignment and the Add calls that follow raise
                        // none. A null value yields an empty list. A value that is not a JArray
                        // fails the cast, and the catch below logs it.
                        AttributeList = [];
                        foreach (JValue singleValue in (JArray?)value ?? [])
                        {
                            AttributeList.Add(singleValue.Value<uint>());
                        }
                        break;
                    case GlobalAttributes.EventList:
                        EventList = [];
                        foreach (JValue eventVal in (JArray?)value ?? [])
                        {
                            EventList.Add(eventVal.Value<uint>());
                        }
                        break;
                    case GlobalAttributes.AcceptedCommandList:
                        AcceptedCommandList = [];
                        foreach (JValue acceptedCommandVal in (JArray?)value ?? [])
                        {
                            AcceptedCommandList.Add(acceptedCommandVal.Value<uint>());
                        }
                        break;
                    case GlobalAttributes.GeneratedCommandList:
                        GeneratedCommandList = [];
                        foreach (JValue generatedCommandVal in (JArray?)value ?? [])
                        {
                            GeneratedCommandList.Add(generatedCommandVal.Value<uint>());
                        }
                        break;
                    case GlobalAttributes.FabricIndex:
                        // Convert.ToByte throws for values outside 0 to 255, which the catch logs.
                        FabricIndex = Convert.ToByte(value);
                        break;
                    default:
                        throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter global attribute (attribute ID: {attributeId}).");
                }
            }
            catch (Exception e)
            {
                MatterServer?.LogDebugMessage(DebugLogSourceType.Exception, $"Failed to set global attribute (cluster: {Id}, attributeId: {attributeId}).", e.Message);
            }
        }

        /// <summary>
        /// A value counts as a parse error only when it is a JObject with a TLVValue key, and that
        /// object is then deserialized into ParseErrorObject. Anything else returns false, and so
        /// does a failed deserialization after it is logged, so such values are applied as normal
        /// attributes.
        /// </summary>
        private bool IsValueParseErrorObject(object value, out ParseErrorObject? parseErrorObject)
        {
            parseErrorObject = null;

            try
            {
                if (value is not JObject attribute || !attribute.ContainsKey("TLVValue")) return false;

                parseErrorObject = JsonConvert.DeserializeObject<ParseErrorObject>(value.ToString() ?? string.Empty);
                return true;
            }
            catch (Exception e)
            {
                MatterServer?.LogDebugMessage(DebugLogSourceType.Serialization, $"Unhandled error parsing \"{value}\" to {nameof(ParseErrorObject)}.", e.Message);
                return false;
            }
        }

        /// <summary>
        /// Clusters are visible by default, and subclasses can override this to hide themselves.
        /// </summary>
        public virtual bool IsHidden => false;

        /// <summary>
        /// The spread expressions build new lists, so adding or removing items on the cluster
        /// afterwards does not change the snapshot's lists.
        /// </summary>
        public virtual ClusterDataSnapshot GetDataSnapshot(ushort endpointId, ulong nodeId)
        {
            return new ClusterDataSnapshot
            {
                Id = Id,
                EndpointId = endpointId,
                NodeId = nodeId,
                Name = Name,
                AttributeValueObjects = [.. AttributeValueObjects],
                DeviceClusterRevision = DeviceClusterRevision,
                FeatureMap = FeatureMap,
                AttributeList = [.. AttributeList],
                EventList = [.. EventList],
                AcceptedCommandList = [.. AcceptedCommandList],
                GeneratedCommandList = [.. GeneratedCommandList],
            };
        }
	}
}
