/*
 * Declares what the BOS-side Matter server component exposes: connection and schema state, fabric
 * and credential status, the list of known nodes, and commands for commissioning, attribute reads
 * and writes, OTA updates, ICD registration and bindings. GetBosNode, GetBosEndpoint and
 * GetBosCluster address objects by node id (ulong), endpoint id (ushort) and cluster id (uint).
 * UpdateNodeAttribute adds an attribute id (uint) to that address. Most command members return
 * void or a bare Task. Members such as UpdateNodeIcdState, UpdateNodeSoftwareVersion and
 * UpdateBOSNodeIpAddress take the matching data as input.
 */
using BOSCommon.Log.Common;
using BOSCommon.Log.Data;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Models.MatterMessageModels;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RenriLia.Matter.Common
{
    public interface IBOSMatterServer
    {
        bool Enabled { get; set; }

        bool Connected { get; }

        CommissionJobTracker CommissionJobTracker { get; }

        Dictionary<int, string> VendorNames { get; set; }

        List<MatterNode> MatterNodes { get; }
        public string FabricId { get; set; }

        public string FabricLabel { get; set; }

        public string CompressedFabricId { get; set; }

        /// <summary>
        /// This one is get-only, while ServerSchemaVersion, MinSupportedSchemaVersion and
        /// SchemaCompatible can be set by callers; the interface itself does not tie
        /// SchemaCompatible to the two version numbers.
        /// </summary>
        int BosClientSchemaVersion { get; }
        int ServerSchemaVersion { get; set; }

        int MinSupportedSchemaVersion { get; set; }

        bool SchemaCompatible { get; set; }

        string SdkVersion { get; set; }

        public bool WifiCredentialsSet { get; set; }

        public bool ThreadCredentialsSet { get; set; }

        public bool BluetoothEnabled { get; set; }

        #region Server related data

        /* Server Messages */
        void SetServerInfo(ServerInfoMessage serverInfo);

        void UpdateBOSNodeIpAddress(ulong nodeId, string[] ipAddresses);

        void ClearServerInfo();

        void SetNetworkTopology(NetworkTopologyData networkTopology);

        void ServerConnected();

        void ServerDisconnected();

        /// <summary>
        /// Returns a bool result; the cancellation token is optional and defaults to
        /// CancellationToken.None.
        /// </summary>
        Task<bool> WaitForHealthyAsync(CancellationToken ct = default);
        #endregion

        #region Optional node related data
        void AddMatterNode(MatterNodeData matterNodeData);

        /// <summary>
        /// Takes both the existing node and the new data, so the caller has to obtain the current
        /// node first, for example with GetBosNode.
        /// </summary>
        void UpdateMatterNode(MatterNode currentNode, MatterNodeData newMatterNodeData);

        MatterNode GetBosNode(ulong nodeId);

        bool BosMatterNodeExists(ulong nodeId);

        string DescribeNode(ulong nodeId);

        MatterEndpoint GetBosEndpoint(ulong nodeId, ushort endpointId);

        void RemoveBosMatterEndpoint(ulong nodeId, ushort endpointId);

        ClusterBase GetBosCluster(ulong nodeId, ushort endpointId, uint clusterId);
        #endregion

        #region Server Commands
        void InterviewNode(ulong nodeId);

        void RemoveAllBosMatterNodes();

        void RemoveBosMatterNode(ulong nodeId);

        void GetNodes(bool onlyAvailable);

        void GetNode(ulong nodeId);

        /// <summary>
        /// Every parameter after nodeId has a default (300, 1000, 1, 0), so a call with only the
        /// node id is valid.
        /// </summary>
        void OpenCommissioningWindow(ulong nodeId, int timeout = 300, int iteration = 1000, int option = 1, int discriminator = 0);

        /// <summary>
        /// Request a code or network device to be commissioned
        /// </summary>
        /// <param name="code">Code or optionally manual code for BLE messages</param>
        /// <param name="networkOnly">If payload is a discriminator for a nework device</param>
        /// <returns>NodeId if commissioning was a atempt otherwise code specific to the fail reason or null if server was not connected</returns>
        int CodeCommission(string code, bool networkOnly);

        /// <summary>
        /// Commission a network device by setupPinCode and network ip address
        /// </summary>
        /// <param name="setupPinCode"> Setup pin code of the device</param>
        /// <param name="ipAddress">Network ip address of the device</param>
        /// <returns>NodeId if commissioning was a atempt otherwise code specific to the fail reason or null if server was not connected</returns>
        int CommissionOnNetwork(int setupPinCode, string ipAddress);

        void RemoveNodeFromFabric(ulong nodeId);

        void PingNode(ulong nodeId);

        /// <summary>
        /// preferCache and scoped have no defaults, so each caller has to choose both flags
        /// explicitly.
        /// </summary>
        void GetNodeIPAddresses(ulong nodeId, bool preferCache, bool scoped);

        void DiscoverCommissionableNodes();

        void ReadAttribute(ulong nodeId, string attributePath);

        /// <summary>
        /// value is typed object, so any attribute value compiles here; attributePath is a plain
        /// string.
        /// </summary>
        void WriteAttribute(ulong nodeId, string attributePath, object value);

        public Task ApplyServerLogLevelsAsync();

        public Task TryUseCachedWifiCredentialsAsync();

        public Task TryUseCachedThreadCredentialsAsync();

        void UpdateNodeAttribute(ulong nodeId, ushort endpointId, uint clusterId, uint attributeId, object value);

        void HandleClusterEvent(NodeEventMessage nodeEventMessage);

        #endregion

        #region OTA related
        void CheckNodeSoftwareUpdate(ulong nodeId);

        void UpdateNodeSoftwareVersion(ulong nodeId, int softwareVersion);

        void UpdateAvailableSoftwareVersion(ulong nodeId, MatterNodeAvailableVersion softwareVersion);
        #endregion

        #region Fabric Label related
        void SetFabricLabel(string label);

        void GetFabricLabel();
        #endregion

        #region ICD related
        void GetIcdState(ulong nodeId);

        void RegisterIcd(ulong nodeId, bool allowMultiAdmin);

        void UnregisterIcd(ulong nodeId, bool force);

        void ResyncIcd(ulong nodeId);

        void UpdateNodeIcdState(ulong nodeId, IcdStateData icdState);
        #endregion

        #region Bindings
        /// <summary>
        /// AddAclEntry names a single subject endpoint. EnsureAclEntry below takes both ends of a
        /// binding instead, with a node and an endpoint on each side.
        /// </summary>
        void AddAclEntry(ulong nodeId, ulong targetNodeId, ushort subjectEndpoint);

        void SetNodeBinding(ulong nodeId, ushort endpointId, ulong targetNodeId, ushort targetEndpointId);

        void EnsureAclEntry(ulong bindingNodeId, ushort bindingNodeEndpointId, ulong targetNodeId, ushort targetEndpointId);

        #endregion

        void SetBOSNodeAvailability(ulong nodeId, bool available);

        /// <summary>
        /// Receives the ids of the nodes that were fetched; any enumerable works, including an
        /// empty one.
        /// </summary>
        void RemoveUnfetchedNodesFromBos(IEnumerable<ulong> fetchedNodeIds);


        /// <summary>
        /// ex is nullable and optional, so a message can be logged with no exception.
        /// </summary>
        void LogDeviceMessage(MessageType type, string device, string message, Exception? ex = null);

        public void LogDebugMessage(DebugLogSourceType type, string msg, string data);
    }
}
