/*
 * Mirrors a device's group-key-management cluster. SetAttributeCore converts raw attribute values
 * into typed lists of key-map and group-table structs, or into 16-bit limits, and assigns each
 * through a setter that raises a change notification. Node functions wrap their arguments in
 * request objects and send them under a command-name string. HandleSuccessResponse reads that name
 * back from the original request to choose the response type, handling only the two read commands.
 * Unknown attribute IDs or command names throw.
 */
using BOSCommon;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Commands.GroupKeyManagement.Request;
using RenriLia.Matter.Models.Commands.GroupKeyManagement.Response;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.GroupKeyManagement;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement
{
    [Serializable]
    public class GroupKeyManagementCluster : ClusterBase
    {
        [Flags]
        private enum Features
        {
            [Description("Cache and Sync")]
            CS = 0x01,
        }

        enum RespondableCommand
        {
            KeySetRead,
            KeySetReadAllIndices
        }

        /// <summary>
        /// Attribute IDs 0 to 3 by position; SetAttributeCore casts the raw uint to this enum, so
        /// any ID from 4 upward reaches the default throw.
        /// </summary>
        private enum AttributeId
        {
            GroupKeyMap,    // list
            GroupTable,     // list, read-only
            MaxGroupsPerFabric,
            MaxGroupKeysPerFabric
        }

        /// <summary>
        /// Reinterprets the base FeatureMap as flags; for example, a FeatureMap of 1 yields CS.
        /// </summary>
        private Features SupportedFeatures { get => (Features)FeatureMap; }

        /// <summary>
        /// Neither constructor sets up lists, because the field initializers below already give
        /// both list properties empty lists.
        /// </summary>
        public GroupKeyManagementCluster(List<AttributeValueObject> attributeValueObjects)
            : base((ClusterId)63, "Group Key Management", attributeValueObjects)
        {
        }
        public GroupKeyManagementCluster() : base()
        {
        }

        #region Node Settings

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 2;

        /// <summary>
        /// Recomputed from SupportedFeatures by EnumHelper on every read.
        /// </summary>
        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]

        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Utility;

        #endregion

        #region Cluster Properties

        [NodeSetting(DisplayName = "Group Key Map")]
        public List<GroupKeyMapStruct> GroupKeyMap
        {
            get => _groupKeyMap;
            set
            {
                _groupKeyMap = value;
                OnPropertyChanged(nameof(GroupKeyMap));
            }
        }
        /// <summary>
        /// Initialised at declaration, so the list is non-null under either constructor until the
        /// first report replaces it.
        /// </summary>
        private List<GroupKeyMapStruct> _groupKeyMap = new List<GroupKeyMapStruct>();

        [NodeSetting(DisplayName = "Group Table", ReadOnly = true)]
        public List<GroupInfoMapStruct> GroupTable
        {
            get => _groupTable;
            set
            {
                _groupTable = value;
                OnPropertyChanged(nameof(GroupTable));
            }
        }
        private List<GroupInfoMapStruct> _groupTable = new List<GroupInfoMapStruct>();

        [NodeSetting(DisplayName = "Max Groups Per Fabric", ReadOnly = true)]
        public ushort MaxGroupsPerFabric
        {
            get => _maxGroupsPerFabric;
            set
            {
                _maxGroupsPerFabric = value;
                OnPropertyChanged(nameof(MaxGroupsPerFabric));
            }
        }
        private ushort _maxGroupsPerFabric;

        [NodeSetting(DisplayName = "Max Group Keys Per Fabric", ReadOnly = true)]
        public ushort MaxGroupKeysPerFabric
        {
            get => _maxGroupKeysPerFabric;
            set
            {
                _maxGroupKeysPerFabric = value;
                OnPropertyChanged(nameof(MaxGroupKeysPerFabric));
            }
        }
        private ushort _maxGroupKeysPerFabric;

        #endregion

        #region Node Functions

        [NodeFunction(DisplayName = "Key Set Write", Hidden = true)]
        public void KeySetWrite(GroupKeySetStruct groupKeySetStruct)
        {
            // Sent as "KeySetWrite"; HandleSuccessResponse has no case for this name, so a success
            // result for it reaches the default throw.
            KeySetWriteCommand cmd = new KeySetWriteCommand(groupKeySetStruct);
            SendDeviceCommand("KeySetWrite", cmd);
        }

        [NodeFunction(DisplayName = "Key Set Read")]
        public void KeySetRead(ushort groupKeySetID)
        {
            KeySetReadCommand cmd = new KeySetReadCommand(groupKeySetID);
            SendDeviceCommand("KeySetRead", cmd);
        }

        [NodeFunction(DisplayName = "Key Set Remove")]
        public void KeySetRemove(ushort groupKeySetID)
        {
            // Sent as "KeySetRemove", which also has no success-response case.
            KeySetRemoveCommand cmd = new KeySetRemoveCommand(groupKeySetID);
            SendDeviceCommand("KeySetRemove", cmd);
        }

        [NodeFunction(DisplayName = "Key Set Read All Indices")]
        public void KeySetReadAllIndices()
        {
            // No request body; the reply is matched by name and read as a
            // KeySetReadAllIndicesResponseCommand.
            SendDeviceCommand("KeySetReadAllIndices", null);
        }

        #endregion

        /// <summary>
        /// Converts one raw attribute value by ID and assigns it through the public setter. List
        /// attributes take a JArray, and null becomes an empty list. The two limits go through
        /// Convert.ToUInt16, which throws OverflowException above 65535.
        /// </summary>
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            var attribute = (AttributeId)attributeId;
            switch (attribute)
            {
                case AttributeId.GroupKeyMap:
                    // A fresh list is assigned and then filled in place, so the setter's
                    // notification fires while the list is still empty; a non-null non-array value
                    // or a non-object element throws at its cast.
                    GroupKeyMap = new List<GroupKeyMapStruct>();
                    foreach (JToken vItem in (JArray)value ?? new JArray())
                    {
                        GroupKeyMapStruct newItem = new GroupKeyMapStruct((JObject)vItem);
                        GroupKeyMap.Add(newItem);
                    }
                    break;
                case AttributeId.GroupTable:
                    // Same rebuild-then-fill pattern, producing GroupInfoMapStruct entries.
                    GroupTable = new List<GroupInfoMapStruct>();
                    foreach (JToken vItem in (JArray)value ?? new JArray())
                    {
                        GroupInfoMapStruct newItem = new GroupInfoMapStruct((JObject)vItem);
                        GroupTable.Add(newItem);
                    }
                    break;
                case AttributeId.MaxGroupsPerFabric:
                    MaxGroupsPerFabric = Convert.ToUInt16(value);
                    break;
                case AttributeId.MaxGroupKeysPerFabric:
                    MaxGroupKeysPerFabric = Convert.ToUInt16(value);
                    break;
                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }

        public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            // The name comes from the original request's "command_name" argument, which pairs a
            // success result with the command that was sent.
            string commandName = requestedCommand.GetArgument<string>("command_name");
            switch (commandName)
            {
                case "KeySetRead":
                    successMessage.Result.To<KeySetReadResponseCommand>();
                    break;
                case "KeySetReadAllIndices":
                    successMessage.Result.To<KeySetReadAllIndicesResponseCommand>();
                    break;
                default:
                    // KeySetWrite and KeySetRemove results, as well as any unknown name, land
                    // here.
                    throw new MatterUnknownClusterSuccessResultException($"No success handler for response to device command {commandName}.");
            }
        }
    }
}
