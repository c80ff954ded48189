/*
 * Keeps a device's Joint Fabric Datastore attributes as node settings and turns the cluster's
 * commands into outgoing device commands. Incoming attribute values arrive through
 * SetAttributeCore, which maps each numeric ID to one property setter. Scalars are converted with
 * System.Convert, and lists are rebuilt element by element from JSON arrays. Each property setter
 * stores the new value and calls OnPropertyChanged with its own name. The public functions change
 * no local state: each builds one command object from its arguments and passes it, with a fixed
 * command name string, to SendDeviceCommand.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.Commands.JointFabricDatastore;
using RenriLia.Matter.Models.Enums.AccessControl;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.AccessControl;
using RenriLia.Matter.Models.Structs.Binding;
using RenriLia.Matter.Models.Structs.GroupKeyManagement;
using RenriLia.Matter.Models.Structs.JointFabricDatastore;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement
{
    [System.Serializable]
    public class JointFabricDatastoreCluster : ClusterBase
    {
        /// <summary>
        /// Numeric attribute IDs 0 through 8 as they arrive in SetAttributeCore. The switch there
        /// dispatches on these numbers, so a member's value must match the ID the device sends, and
        /// any ID with no member here throws.
        /// </summary>
        private enum AttributeId
        {
            AnchorRootCA = 0x00000000,
            AnchorNodeID = 0x00000001,
            AnchorVendorID = 0x00000002,
            FriendlyName = 0x00000003,
            GroupKeySetList = 0x00000004,
            GroupList = 0x00000005,
            NodeList = 0x00000006,
            AdminList = 0x00000007,
            StatusEntry = 0x00000008
        }

        #region ### Attributes ### 

        /// <summary>
        /// Fields start as empty strings, empty lists and zero, so readers see these defaults until
        /// the first matching attribute arrives. statusEntry stays null until attribute 8 is set.
        /// </summary>
        private string anchorRootCA = string.Empty;
        private ulong anchorNodeID;
        private ushort anchorVendorID;
        private string friendlyName = string.Empty;
        private List<GroupKeySetStruct> groupKeySetList = new List<GroupKeySetStruct>();
        private List<DatastoreGroupInformationEntry> groupList = new List<DatastoreGroupInformationEntry>();
        private List<DatastoreNodeInformationEntry> nodeList = new List<DatastoreNodeInformationEntry>();
        private List<DatastoreAdministratorInformationEntry> adminList = new List<DatastoreAdministratorInformationEntry>();
        private DatastoreAdministratorInformationEntry statusEntry;

        #endregion

        /// <summary>
        /// Passes the cluster ID and display name to the base together with the initial attribute
        /// values. The parameterless constructor below calls base() without them; the field
        /// initializers run in both cases.
        /// </summary>
        public JointFabricDatastoreCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.JointFabricDatastore, "Joint Fabric Datastore", attributeValueObjects)
        { }
        public JointFabricDatastoreCluster() : base() { }

        #region ### Settings ###

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Utility;

        [NodeSetting(DisplayName = "Anchor Root CA", ReadOnly = true)]
        public string AnchorRootCA
        {
            get => anchorRootCA;
            set
            {
                anchorRootCA = value;
                OnPropertyChanged(nameof(AnchorRootCA));
            }
        }

        [NodeSetting(DisplayName = "Anchor Node ID", ReadOnly = true)]
        public ulong AnchorNodeID
        {
            get => anchorNodeID;
            set
            {
                anchorNodeID = value;
                OnPropertyChanged(nameof(AnchorNodeID));
            }
        }

        [NodeSetting(DisplayName = "Anchor Vendor ID", ReadOnly = true)]
        public ushort AnchorVendorID
        {
            get => anchorVendorID;
            set
            {
                anchorVendorID = value;
                OnPropertyChanged(nameof(AnchorVendorID));
            }
        }

        [NodeSetting(DisplayName = "Friendly Name", ReadOnly = true)]
        public string FriendlyName
        {
            get => friendlyName;
            set
            {
                friendlyName = value;
                OnPropertyChanged(nameof(FriendlyName));
            }
        }

        [NodeSetting(DisplayName = "Group Key Set List", ReadOnly = true)]
        public List<GroupKeySetStruct> GroupKeySetList
        {
            // The getter returns the live list, so a caller that adds or removes items through it
            // changes the stored list with no OnPropertyChanged call. Only assigning a new list
            // through the setter makes that call; the other list properties behave the same way.
            get => groupKeySetList;
            set
            {
                groupKeySetList = value;
                OnPropertyChanged(nameof(GroupKeySetList));
            }
        }

        [NodeSetting(DisplayName = "Group List", ReadOnly = true)]
        public List<DatastoreGroupInformationEntry> GroupList
        {
            get => groupList;
            set
            {
                groupList = value;
                OnPropertyChanged(nameof(GroupList));
            }
        }

        [NodeSetting(DisplayName = "Node List", ReadOnly = true)]
        public List<DatastoreNodeInformationEntry> NodeList
        {
            get => nodeList;
            set
            {
                nodeList = value;
                OnPropertyChanged(nameof(NodeList));
            }
        }

        [NodeSetting(DisplayName = "Admin List", ReadOnly = true)]
        public List<DatastoreAdministratorInformationEntry> AdminList
        {
            get => adminList;
            set
            {
                adminList = value;
                OnPropertyChanged(nameof(AdminList));
            }
        }

        [NodeSetting(DisplayName = "Status Entry", ReadOnly = true)]
        public DatastoreAdministratorInformationEntry StatusEntry
        {
            get => statusEntry;
            set
            {
                statusEntry = value;
                OnPropertyChanged(nameof(StatusEntry));
            }
        }

        #endregion

        #region ### Functions ###
        /// <summary>
        /// Hidden is set on exactly the five functions whose parameter is a struct or entry object:
        /// this one, UpdateKeySet, AddAdmin, AddBindingToEndpointForNode and AddACLToNode. The
        /// others take only numbers, strings and an enum.
        /// </summary>
        [NodeFunction(DisplayName = "Add Key Set", Hidden = true)]
        public void AddKeySet(GroupKeySetStruct groupKeySet)
        {
            // Every function here takes the same two steps: wrap the arguments in a command
            // object, then send it under a name equal to the command class name without the
            // Command suffix. Keep that pairing when adding commands.
            AddKeySetCommand command = new AddKeySetCommand(groupKeySet);
            SendDeviceCommand("AddKeySet", command);
        }

        [NodeFunction(DisplayName = "Update Key Set", Hidden = true)]
        public void UpdateKeySet(GroupKeySetStruct groupKeySet)
        {
            UpdateKeySetCommand command = new UpdateKeySetCommand(groupKeySet);
            SendDeviceCommand("UpdateKeySet", command);
        }

        [NodeFunction(DisplayName = "Remove Key Set")]
        public void RemoveKeySet(ushort groupKeySetId)
        {
            RemoveKeySetCommand command = new RemoveKeySetCommand(groupKeySetId);
            SendDeviceCommand("RemoveKeySet", command);
        }

        /// <summary>
        /// Arguments go to AddGroupCommand in the order they are declared. UpdateGroup takes the
        /// identical parameter list, so the two differ only in command type and name.
        /// </summary>
        [NodeFunction(DisplayName = "Add Group")]
        public void AddGroup(ushort groupID, string friendlyName, ushort groupKeySetID, ushort groupCAT, ushort groupCATVersion, AccessControlEntryPrivilegeEnum groupPermission)
        {
            AddGroupCommand command = new AddGroupCommand(groupID, friendlyName, groupKeySetID, groupCAT, groupCATVersion, groupPermission);
            SendDeviceCommand("AddGroup", command);
        }

        [NodeFunction(DisplayName = "Update Group")]
        public void UpdateGroup(ushort groupID, string friendlyName, ushort groupKeySetID, ushort groupCAT, ushort groupCATVersion, AccessControlEntryPrivilegeEnum groupPermission)
        {
            UpdateGroupCommand command = new UpdateGroupCommand(groupID, friendlyName, groupKeySetID, groupCAT, groupCATVersion, groupPermission);
            SendDeviceCommand("UpdateGroup", command);
        }

        [NodeFunction(DisplayName = "Remove Group")]
        public void RemoveGroup(ushort groupID)
        {
            RemoveGroupCommand command = new RemoveGroupCommand(groupID);
            SendDeviceCommand("RemoveGroup", command);
        }

        [NodeFunction(DisplayName = "Add Admin", Hidden = true)]
        public void AddAdmin(DatastoreAdministratorInformationEntry administratorInformationEntry)
        {
            AddAdminCommand command = new AddAdminCommand(administratorInformationEntry);
            SendDeviceCommand("AddAdmin", command);
        }

        [NodeFunction(DisplayName = "Update Admin")]
        public void UpdateAdmin(ulong nodeID, string friendlyName, string ICAC)
        {
            UpdateAdminCommand command = new UpdateAdminCommand(nodeID, friendlyName, ICAC);
            SendDeviceCommand("UpdateAdmin", command);
        }

        [NodeFunction(DisplayName = "Remove Admin")]
        public void RemoveAdmin(ulong nodeID)
        {
            RemoveAdminCommand command = new RemoveAdminCommand(nodeID);
            SendDeviceCommand("RemoveAdmin", command);
        }

        [NodeFunction(DisplayName = "Add Pending Node")]
        public void AddPendingNode(ulong nodeID, string friendlyName)
        {
            AddPendingNodeCommand command = new AddPendingNodeCommand(nodeID, friendlyName);
            SendDeviceCommand("AddPendingNode", command);
        }

        [NodeFunction(DisplayName = "Refresh Node")]
        public void RefreshNode(ulong nodeID)
        {
            RefreshNodeCommand command = new RefreshNodeCommand(nodeID);
            SendDeviceCommand("RefreshNode", command);
        }

        [NodeFunction(DisplayName = "Update Node")]
        public void UpdateNode(ulong nodeID, string friendlyName)
        {
            UpdateNodeCommand command = new UpdateNodeCommand(nodeID, friendlyName);
            SendDeviceCommand("UpdateNode", command);
        }

        [NodeFunction(DisplayName = "Remove Node")]
        public void RemoveNode(ulong nodeID)
        {
            RemoveNodeCommand command = new RemoveNodeCommand(nodeID);
            SendDeviceCommand("RemoveNode", command);
        }

        /// <summary>
        /// Parameter order differs across the endpoint functions. This one takes endpointID before
        /// nodeID; the group ID and AddBinding functions take nodeID first;
        /// RemoveBindingFromEndpointForNode takes listID, endpointID, nodeID. Each passes its
        /// arguments through in its own order, so callers must follow each signature.
        /// </summary>
        [NodeFunction(DisplayName = "Update Endpoint for Node")]
        public void UpdateEndpointForNode(ushort endpointID, ulong nodeID, string friendlyName)
        {
            UpdateEndpointForNodeCommand command = new UpdateEndpointForNodeCommand(endpointID, nodeID, friendlyName);
            SendDeviceCommand("UpdateEndpointForNode", command);
        }

        [NodeFunction(DisplayName = "Add Group ID to Endpoint for Node")]
        public void AddGroupIDToEndpointForNode(ulong nodeID, ushort endpointID, ushort groupID)
        {
            AddGroupIDToEndpointForNodeCommand command = new AddGroupIDToEndpointForNodeCommand(nodeID, endpointID, groupID);
            SendDeviceCommand("AddGroupIDToEndpointForNode", command);
        }

        [NodeFunction(DisplayName = "Remove GroupID from Endpoint for Node")]
        public void RemoveGroupIDFromEndpointForNode(ulong nodeID, ushort endpointID, ushort groupID)
        {
            RemoveGroupIDFromEndpointForNodeCommand command = new RemoveGroupIDFromEndpointForNodeCommand(nodeID, endpointID, groupID);
            SendDeviceCommand("RemoveGroupIDFromEndpointForNode", command);
        }

        [NodeFunction(DisplayName = "Add Binding to Endpoint for Node", Hidden = true)]
        public void AddBindingToEndpointForNode(ulong nodeID, ushort endpointID, TargetStruct binding)
        {
            AddBindingToEndpointForNodeCommand command = new AddBindingToEndpointForNodeCommand(nodeID, endpointID, binding);
            SendDeviceCommand("AddBindingToEndpointForNode", command);
        }

        [NodeFunction(DisplayName = "Remove Binding from Endpoint for Node")]
        public void RemoveBindingFromEndpointForNode(ushort listID, ushort endpointID, ulong nodeID)
        {
            RemoveBindingFromEndpointForNodeCommand command = new RemoveBindingFromEndpointForNodeCommand(listID, endpointID, nodeID);
            SendDeviceCommand("RemoveBindingFromEndpointForNode", command);
        }

        [NodeFunction(DisplayName = "Add ACL to Node", Hidden = true)]
        public void AddACLToNode(ulong nodeID, AccessControlEntryStruct acl)
        {
            AddACLToNodeCommand command = new AddACLToNodeCommand(nodeID, acl);
            SendDeviceCommand("AddACLToNode", command);
        }

        /// <summary>
        /// The method name says "To", but the command object built is RemoveACLFromNodeCommand
        /// and the name sent is "RemoveACLFromNode".
        /// </summary>
        [NodeFunction(DisplayName = "Remove ACL from Node")]
        public void RemoveACLToNode(ushort listID, ulong nodeID)
        {
            RemoveACLFromNodeCommand command = new RemoveACLFromNodeCommand(listID, nodeID);
            SendDeviceCommand("RemoveACLFromNode", command);
        }

        #endregion

        /// <summary>
        /// Sends one incoming attribute value to its property by casting the numeric ID to
        /// AttributeId. The cast never fails for any uint, so an unmapped ID such as 9 becomes an
        /// unnamed enum value. It matches no case, reaches the default branch and throws
        /// MatterUnknownAttributeException with the raw ID.
        /// </summary>
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            AttributeId attId = (AttributeId)attributeId;
            switch (attId)
            {
                case AttributeId.AnchorRootCA:
                    // Convert.ToString turns a null value into an empty string and any other value
                    // into its string form.
                    AnchorRootCA = System.Convert.ToString(value);
                    break;
                case AttributeId.AnchorNodeID:
                    // Convert.ToUInt64 maps null to 0 and throws OverflowException for a negative
                    // number, so a negative node ID stops the update instead of wrapping around.
                    AnchorNodeID = System.Convert.ToUInt64(value);
                    break;
                case AttributeId.AnchorVendorID:
                    // ToUInt16 accepts 0 to 65535. A value such as 70000 throws OverflowException
                    // before the setter runs, leaving AnchorVendorID unchanged.
                    AnchorVendorID = System.Convert.ToUInt16(value);
                    break;
                case AttributeId.FriendlyName:
                    FriendlyName = System.Convert.ToString(value);
                    break;
                case AttributeId.GroupKeySetList:
                    // Assigning the new empty list calls OnPropertyChanged once, before any item
                    // exists. The loop then fills that same list through the getter, and the Add
                    // calls make no further notification. The other three list cases follow the
                    // same order.
                    GroupKeySetList = new List<GroupKeySetStruct>();
                    // A null value yields an empty list, and a value that is not a JArray throws
                    // InvalidCastException. Because foreach casts each element to JObject, an
                    // element that is not an object also throws. By then the list has already been
                    // replaced and partly filled.
                    foreach (JObject jObject in (JArray)value ?? new JArray())
                    {
                        GroupKeySetStruct item = new GroupKeySetStruct(jObject);
                        GroupKeySetList.Add(item);
                    }
                    break;
                case AttributeId.GroupList:
                    GroupList = new List<DatastoreGroupInformationEntry>();
                    foreach (JObject jObject in (JArray)value ?? new JArray())
                    {
                        DatastoreGroupInformationEntry item = new DatastoreGroupInformationEntry(jObject);
                        GroupList.Add(item);
                    }
                    break;
                case AttributeId.NodeList:
                    NodeList = new List<DatastoreNodeInformationEntry>();
                    foreach (JObject jObject in (JArray)value ?? new JArray())
                    {
                        DatastoreNodeInformationEntry item = new DatastoreNodeInformationEntry(jObject);
                        NodeList.Add(item);
                    }
                    break;
                case AttributeId.AdminList:
                    AdminList = new List<DatastoreAdministratorInformationEntry>();
                    foreach (JObject jObject in (JArray)value ?? new JArray())
                    {
                        DatastoreAdministratorInformationEntry item = new DatastoreAdministratorInformationEntry(jObject);
                        AdminList.Add(item);
                    }
                    break;
                case AttributeId.StatusEntry:
                    // Unlike the list cases, value is cast straight to JObject with no empty
                    // fallback. A value that is not an object throws InvalidCastException before
                    // StatusEntry is assigned.
                    StatusEntry = new DatastoreAdministratorInformationEntry((JObject)value);
                    break;
                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
    }
}
