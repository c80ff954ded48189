using System.Net.WebSockets;
using BOSCommon.Drivers.Common;
using BOSCommon.Drivers.Matter;
using BOSCommon.Log.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement;
using RenriLia.Matter.Clusters.Utility.SystemModel;
using RenriLia.Matter.Common;
using RenriLia.Matter.Docker;
using RenriLia.Matter.Driver;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Enums.AccessControl;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.AccessControl;
using RenriLia.Matter.Models.Structs.Binding;

namespace RenriLia.Matter;

/// <summary>
/// Keeps three kinds of state side by side: settings that decide where the server runs, read-only
/// values reported by the server, and cached network credentials that can be replayed to the server
/// later.
/// </summary>
[Serializable]
[NodeInfo(Controls = "RenriLia.Matter.Controls.NetworkMap, RenriLia.Matter", Parents = "DorroFen.Devices, DorroFen",
          DisplayName = "Matter Server", Icon = "MatterGrey.svg", Info = "Matter server.", AllowOnlySingle = true, RequiresDocker = true)]
public class MatterServer : NodeBaseDevice, IBOSMatterServer
{
    /// <summary>
    /// Maximum schema version of the client-server JSON protocol supported by BOS.
    /// </summary>
    public const int CLIENT_SCHEMA_VERSION = 13;

    /// <summary>
    /// Created in OnInit with the WebSocket URL current at that moment; the host, IP and port
    /// setters only raise property changes and do not rebuild it.
    /// </summary>
    private MatterDriver _driver;
    /// <summary>
    /// Set only by StartContainerInitialization, so it stays null off Linux and for a remote
    /// server; OnStopAsync and WaitForHealthyAsync test for null before using it.
    /// </summary>
    private MatterServerContainerHost _container;
    /// <summary>
    /// The pending container initialization, started in OnInit and awaited in OnStartAsync before
    /// the container itself is started.
    /// </summary>
    private Task<bool> _containerInitTask;
    /// <summary>
    /// Latest topology stored by SetNetworkTopology, reset to null by ServerDisconnected, and
    /// filled with names and icons by GetNetworkTopologyData.
    /// </summary>
    private NetworkTopologyData _networkTopology;

    public override IDriver Driver => _driver;

    private CommissionJobTracker _commissionJobTracker = new();

    /// <summary>
    /// Replacing the tracker raises a change notification; the commissioning functions read this
    /// property on each call, so they use whichever tracker is current.
    /// </summary>
    public CommissionJobTracker CommissionJobTracker
    {
        get => _commissionJobTracker;
        set
        {
            _commissionJobTracker = value;
            OnPropertyChanged();
        }
    }

    private Dictionary<int, string> _vendorNames = new();

    /// <summary>
    /// Builds a new list from the host's MatterNode children on every read, so callers get a
    /// snapshot that stays stable while nodes are added or removed, and each access repeats the
    /// child query.
    /// </summary>
    public List<MatterNode> MatterNodes
    {
        get
        {
            var list = new List<MatterNode>();
            list.AddRange(Host.GetChildrensNodeObjectsOfType<MatterNode>());

            return list;
        }
    }

    // True when this node is responsible for starting the Matter Server container
    // itself; false when the user has pointed it at an externally managed server.
    public bool IsLocalContainerSetup => MatterServerHostType == MatterServerHostType.Localhost;

    // The address the driver actually connects to: localhost when we host the
    // container ourselves, otherwise the user-configured remote IP.
    public string EffectiveMatterServerIP => IsLocalContainerSetup ? "127.0.0.1" : MatterServerIP;

    [NodeSetting(Hidden = true, ReadOnly = true)]
    public bool ServerInDevelopment => false;

    private MatterServerHostType _matterServerHostType;

    /// <summary>
    /// The setter raises notifications for the derived IsLocalContainerSetup,
    /// EffectiveMatterServerIP and MatterServerWebsocketUrl as well, so anything bound to them
    /// re-reads; the driver and container are not rebuilt here.
    /// </summary>
    [NodeSetting(DisplayName = "Matter Server Host",
                 Description = "Where the Matter server is running, ",
                 Category = "Server",
                 FilterPropertyName = "ServerInDevelopment",
                 FilterPropertyValue = true)]
    public MatterServerHostType MatterServerHostType
    {
        get => _matterServerHostType;
        set
        {
            _matterServerHostType = value;
            OnPropertyChanged(nameof(IsLocalContainerSetup));
            OnPropertyChanged(nameof(EffectiveMatterServerIP));
            OnPropertyChanged(nameof(MatterServerWebsocketUrl));
            OnPropertyChanged(nameof(MatterServerHostType));
        }
    }

    /// <summary>
    /// Only assigning a new dictionary raises a change notification; editing entries of the current
    /// dictionary does not.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public Dictionary<int, string> VendorNames
    {
        get => _vendorNames;
        set
        {
            _vendorNames = value;
            OnPropertyChanged(nameof(VendorNames));
        }
    }

    private string _matterServerIp = "127.0.0.1";

    /// <summary>
    /// Read only when the host type is not Localhost, since EffectiveMatterServerIP ignores it
    /// otherwise; the setter therefore also notifies the derived address and URL.
    /// </summary>
    [NodeSetting(DisplayName = "Matter Server IP",
                 Description = "IP of where Matter server docker image is running.",
                 Category = "Server",
                 FilterPropertyName = nameof(MatterServerHostType),
                 FilterPropertyValue = MatterServerHostType.IP)]
    public string MatterServerIP
    {
        get => _matterServerIp;
        set
        {
            _matterServerIp = value;
            OnPropertyChanged(nameof(EffectiveMatterServerIP));
            OnPropertyChanged(nameof(MatterServerWebsocketUrl));
            OnPropertyChanged(nameof(MatterServerIP));
        }
    }

    private int _matterServerPort = 5580;

    [NodeSetting(DisplayName = "Matter Server Port",
                 Description = "Port of where Matter server docker image is running, default is 5580.",
                 Category = "Server",
                 FilterPropertyName = nameof(ServerInDevelopment),
                 FilterPropertyValue = true)]
    public int MatterServerPort
    {
        get => _matterServerPort;
        set
        {
            _matterServerPort = value;
            OnPropertyChanged(nameof(MatterServerWebsocketUrl));
            OnPropertyChanged(nameof(MatterServerPort));
        }
    }

    [NodeSetting(DisplayName = "Matter Server Connection",
                 Category = "Server",
                 Hidden = true,
                 ReadOnly = true)]
    public string MatterServerWebsocketUrl => $"ws://{EffectiveMatterServerIP}:{MatterServerPort}/ws";

    private MatterServerLogLevel _serverLogLevel = MatterServerLogLevel.Info;

    /// <summary>
    /// Assigning the current level returns early, so no redundant request reaches the server. A new
    /// level is pushed at once only while connected, and the task from ApplyServerLogLevelsAsync is
    /// not awaited, so the setter returns before the server applies it.
    /// </summary>
    [NodeSetting(DisplayName = "Matter Server Log Level",
                 Description = "Log level for the BOS device log. File logs are always debug.",
                 Category = "Server",
                 FilterPropertyName = nameof(MatterServerHostType),
                 FilterPropertyValue = MatterServerHostType.Localhost,
                 Restart = false)]
    public MatterServerLogLevel ServerLogLevel
    {
        get => _serverLogLevel;
        set
        {
            if (_serverLogLevel == value)
            {
                return;
            }

            _serverLogLevel = value;
            OnPropertyChanged(nameof(ServerLogLevel));

            if (Connected)
            {
                ApplyServerLogLevelsAsync();
            }
        }
    }

    private bool _enableTimeSync;

    [NodeSetting(DisplayName = "Enable Time Sync",
                 Description = "Push the host time to devices that support time synchronization. Only enable when the host clock is reliable.",
                 Category = "Server",
                 FilterPropertyName = nameof(MatterServerHostType),
                 FilterPropertyValue = MatterServerHostType.Localhost)]
    public bool EnableTimeSync
    {
        get => _enableTimeSync;
        set
        {
            _enableTimeSync = value;
            OnPropertyChanged(nameof(EnableTimeSync));
        }
    }

    private bool _enableTestNetDCL;

    [NodeSetting(DisplayName = "Enable Test Net DCL",
                 Description = "Also trust certificates from the CSA test-net DCL, so uncertified development and test devices can be commissioned. Only enable for testing.",
                 Category = "Server",
                 FilterPropertyName = nameof(MatterServerHostType),
                 FilterPropertyValue = MatterServerHostType.Localhost)]
    public bool EnableTestNetDCL
    {
        get => _enableTestNetDCL;
        set
        {
            _enableTestNetDCL = value;
            OnPropertyChanged(nameof(EnableTestNetDCL));
        }
    }

    private string _fabricLabel = "RenriLia";

    /// <summary>
    /// Null, empty or whitespace values are ignored and the previous label kept, as is an unchanged
    /// value; while connected, a new label is sent to the server at once without waiting for its
    /// reply.
    /// </summary>
    [NodeSetting(DisplayName = "Fabric Label",
        Category = "Server",
        Restart = false,
        Description = "The label other admins see for this controller's fabric. Applied on every connection.")]
    public string FabricLabel
    {
        get => _fabricLabel;
        set
        {
            if (string.IsNullOrWhiteSpace(value) || _fabricLabel == value)
            {
                return;
            }

            _fabricLabel = value;
            OnPropertyChanged(nameof(FabricLabel));

            if (Connected)
            {
                _driver.SetDefaultFabricLabelAsync(value);
            }
        }
    }

    private string _fabricId = string.Empty;

    /// <summary>
    /// This and the following server values are written by SetServerInfo; ClearServerInfo resets
    /// only some of them when the connection drops.
    /// </summary>
    [NodeValue(DisplayName = "Fabric id",
        Description = "Unique identifier for the Matter fabric.",
        ReadOnly = true)]
    public string FabricId
    {
        get => _fabricId;
        set
        {
            _fabricId = value;
            OnPropertyChanged(nameof(FabricId));
        }
    }

    private string _compressedFabricId = string.Empty;

    [NodeValue(DisplayName = "Compressed fabric id",
        ReadOnly = true,
        Hidden = true)]
    public string CompressedFabricId
    {
        get => _compressedFabricId;
        set
        {
            _compressedFabricId = value;
            OnPropertyChanged(nameof(CompressedFabricId));
        }
    }

    private int _serverSchemaVersion = 0;

    [NodeValue(DisplayName = "Controller schema version",
        Description = "The current schema version of the Matter server.",
        ReadOnly = true,
        Template = "Label")]
    public int ServerSchemaVersion
    {
        get => _serverSchemaVersion;
        set
        {
            _serverSchemaVersion = value;
            OnPropertyChanged(nameof(ServerSchemaVersion));
        }
    }

    private int _minSupportedSchemaVersion = 0;

    [NodeValue(DisplayName = "Minimum supported controller schema version",
        Description = "The minimum supported schema version of the Matter server.",
        ReadOnly = true,
        Template = "Label")]
    public int MinSupportedSchemaVersion
    {
        get => _minSupportedSchemaVersion;
        set
        {
            _minSupportedSchemaVersion = value;
            OnPropertyChanged(nameof(MinSupportedSchemaVersion));
        }
    }

    /// <summary>
    /// Exposes CLIENT_SCHEMA_VERSION as a read-only node value beside the schema versions the
    /// server reports.
    /// </summary>
    [NodeValue(DisplayName = "BOS schema version",
        Description = "The maximum controller schema version supported by BOS.",
        ReadOnly = true,
        Template = "Label")]
    public int BosClientSchemaVersion => CLIENT_SCHEMA_VERSION;

    private bool _schemaCompatible = false;

    /// <summary>
    /// Set to true by every SetServerInfo call, including one with a null message, and back to
    /// false by ClearServerInfo.
    /// </summary>
    [NodeValue(DisplayName = "Schema compatible",
        Description = "Indicates if this client is compatible with the Matter server's schema version.",
        ReadOnly = true,
        Template = "Label")]
    public bool SchemaCompatible
    {
        get => _schemaCompatible;
        set
        {
            _schemaCompatible = value;
            OnPropertyChanged(nameof(SchemaCompatible));
        }
    }

    private string _sdkVersion = string.Empty;

    [NodeValue(DisplayName = "SDK version",
        Description = "The SDK version used by the Matter server.",
        ReadOnly = true,
        Hidden = true)]
    public string SdkVersion
    {
        get => _sdkVersion;
        set
        {
            _sdkVersion = value;
            OnPropertyChanged(nameof(SdkVersion));
        }
    }

    private bool _wifiCredentialsSet = false;

    [NodeValue(DisplayName = "Wifi credentials set",
        Description = "Indicates if Wi-Fi credentials have been set on the Matter server.",
        ReadOnly = true,
        Hidden = true)]
    public bool WifiCredentialsSet
    {
        get => _wifiCredentialsSet;
        set
        {
            _wifiCredentialsSet = value;
            OnPropertyChanged(nameof(WifiCredentialsSet));
        }
    }

    private bool _threadCredentialsSet = false;

    [NodeValue(DisplayName = "Thread credentials set",
        Description = "Indicates if a Thread credentials has been set on the Matter server.",
        ReadOnly = true,
        Hidden = true)]
    public bool ThreadCredentialsSet
    {
        get => _threadCredentialsSet;
        set
        {
            _threadCredentialsSet = value;
            OnPropertyChanged(nameof(ThreadCredentialsSet));
        }
    }

    private bool _bluetoothEnabled = false;

    [NodeValue(DisplayName = "Bluetooth Enabled",
        Description = "Indicates if Bluetooth is enabled on the Matter server.",
        ReadOnly = true,
        Hidden = true)]
    public bool BluetoothEnabled
    {
        get => _bluetoothEnabled;
        set
        {
            _bluetoothEnabled = value;
            OnPropertyChanged(nameof(BluetoothEnabled));
        }
    }

    private string _cachedWiFiSSID = string.Empty;

    /// <summary>
    /// Stored together with CachedWiFiPass by SetWifiCredentials and replayed by
    /// TryUseCachedWifiCredentialsAsync, which needs both to be non-empty.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public string CachedWiFiSSID
    {
        get => _cachedWiFiSSID;
        set
        {
            _cachedWiFiSSID = value;
            OnPropertyChanged(nameof(CachedWiFiSSID));
        }
    }

    private string _cachedWiFiPass = string.Empty;

    [NodeSetting(Hidden = true, PasswordField = true)]
    public string CachedWiFiPass
    {
        get => _cachedWiFiPass;
        set
        {
            _cachedWiFiPass = value;
            OnPropertyChanged(nameof(CachedWiFiPass));
        }
    }

    private string _cachedThreadDataset = string.Empty;

    /// <summary>
    /// Stored by SetThreadDataset and replayed by TryUseCachedThreadCredentialsAsync whenever it is
    /// non-empty.
    /// </summary>
    [NodeSetting(Hidden = true, PasswordField = true)]
    public string CachedThreadDataset
    {
        get => _cachedThreadDataset;
        set
        {
            _cachedThreadDataset = value;
            OnPropertyChanged(nameof(CachedThreadDataset));
        }
    }

    #region Node functions

    /// <summary>
    /// Spreads the MatterPath into node, group, endpoint and cluster arguments; a null payload
    /// becomes a new empty object so the driver always receives one. The driver call is not
    /// awaited, so the method returns before the command completes.
    /// </summary>
    public void SendDeviceCommand(MatterPath path, string commandName, object payload = null, int? timedRequestTimeoutMs = null)
    {
        payload ??= new();

        _driver.SendDeviceCommandAsync(
            nodeId: path.NodeId,
            groupId: path.GroupId,
            endpointId: path.EndpointId,
            clusterId: path.ClusterId,
            innerCommandName: commandName,
            payload: payload,
            timedRequestTimeoutMs: timedRequestTimeoutMs
        );
    }

    /// <summary>
    /// The credentials are cached before the driver call, so TryUseCachedWifiCredentialsAsync can
    /// resend them even if this request fails; the returned task is not awaited.
    /// </summary>
    [NodeFunction(DisplayName = "Set Wifi Credentials", Hidden = true)]
    public void SetWifiCredentials(string ssid, string password)
    {
        CachedWiFiSSID = ssid;
        CachedWiFiPass = password;

        _driver.SetWifiCredentialsAsync(ssid, password);
    }

    /// <summary>
    /// Caches the dataset first for the same replay by TryUseCachedThreadCredentialsAsync, then
    /// sends it without awaiting the driver.
    /// </summary>
    [NodeFunction(DisplayName = "Set Thread Dataset", Hidden = true)]
    public void SetThreadDataset(string dataset)
    {
        CachedThreadDataset = dataset;

        _driver.SetThreadDatasetAsync(dataset);
    }

    [NodeSetting(DisplayName = "Commission Jobs", Description = "List of commission jobs", ConfigControl = "Devices.Matter.CommissionPanel")]
    public string CommissionJobs => nameof(CommissionJobs);

    /// <summary>
    /// This and the other one-line functions pass their arguments unchanged to the matching driver
    /// call and return without awaiting it, so no outcome is available from their return value.
    /// </summary>
    [NodeFunction(DisplayName = "Get Nodes",
                  Description = "Refresh the list of commissioned devices from the Matter server.")]
    public void GetNodes(bool onlyAvailable)
    {
        _driver.GetNodesAsync(onlyAvailable);
    }

    [NodeFunction(DisplayName = "Get Node", Hidden = true)]
    public void GetNode(ulong nodeId)
    {
        _driver.GetNodeAsync(nodeId);
    }

    [NodeFunction(DisplayName = "Open Commissioning", Hidden = true)]
    public void OpenCommissioningWindow(ulong nodeId, int timeout = 300, int iteration = 1000, int option = 1, int discriminator = 0)
    {
        _driver.OpenCommissioningWindowAsync(nodeId, timeout, iteration, option, discriminator);
    }

    /// <summary>
    /// The job is registered with the tracker first so its id can go to the driver as
    /// commissionAttemptId and also be returned; the caller can then follow or drop that attempt
    /// through GetCommissionJobInfos or RemoveCommissionJob.
    /// </summary>
    [NodeFunction(DisplayName = "Code Commission", Hidden = true)]
    public int CodeCommission(string code, bool networkOnly)
    {
        var id = CommissionJobTracker.AddJob(code, CommissionType.CodeCommission);

        _driver.CommissionWithCodeAsync(
            commissionAttemptId: id,
            code: code,
            networkOnly: networkOnly
        );

        return id;
    }

    /// <summary>
    /// Same flow as CodeCommission; the setup PIN is stored with the job as text, so a PIN of
    /// 12345678 is recorded as "12345678".
    /// </summary>
    [NodeFunction(DisplayName = "Commission On Network", Hidden = true)]
    public int CommissionOnNetwork(int setupPinCode, string ipAddress)
    {
        var id = CommissionJobTracker.AddJob(setupPinCode.ToString(), CommissionType.NetworkCommission);

        _driver.CommissionOnNetworkAsync(
            commissionAttemptId: id,
            setupPinCode: setupPinCode,
            ipAddress: ipAddress
        );

        return id;
    }

    [NodeFunction(DisplayName = "Remove Node From Fabric", Hidden = true)]
    public void RemoveNodeFromFabric(ulong nodeId)
    {
        _driver.RemoveNodeAsync(nodeId);
    }

    [NodeFunction(DisplayName = "Ping Node", Hidden = true)]
    public void PingNode(ulong nodeId)
    {
        _driver.PingNodeAsync(nodeId);
    }

    [NodeFunction(DisplayName = "Get Node IPs", Hidden = true)]
    public void GetNodeIPAddresses(ulong nodeId, bool preferCache, bool scoped)
    {
        _driver.GetNodeIPAddressesAsync(nodeId, preferCache, scoped);
    }

    [NodeFunction(DisplayName = "Get Diagnostics",
                  Description = "Fetch a diagnostic snapshot from the Matter server and write a summary to the device log.")]
    public void GetServerDiagnostics()
    {
        _driver.GetServerDiagnosticsAsync();
    }

    [NodeFunction(DisplayName = "Get Thread Border Routers",
                  Description = "Discover Thread border routers on the network and list them in the device log.")]
    public void GetThreadBorderRouters()
    {
        _driver.GetThreadBorderRoutersAsync();
    }

    [NodeFunction(DisplayName = "Get Thread Diagnostics",
                  Description = "Read the state of the Thread networks the server can see and write a summary to the device log.")]
    public void GetThreadDiagnostics(bool force)
    {
        _driver.GetThreadDiagnosticsAsync(force);
    }

    [NodeFunction(DisplayName = "Get Network Topology",
                  Description = "Write a summary of the Matter network - nodes, border routers and the links between them - to the debug log.")]
    public void GetNetworkTopology(bool refresh)
    {
        _driver.GetNetworkTopologyAsync(refresh);
    }

    /// <summary>
    /// Returns the stored topology after filling each node's name and icon from the matching BOS
    /// MatterNode. The objects are changed in place, so later reads see the same values. With no
    /// stored topology, before one arrives or after a disconnect, the loop runs over an empty list
    /// and null is returned.
    /// </summary>
    [NodeFunction(Hidden = true)]
    public NetworkTopologyData GetNetworkTopologyData()
    {
        var data = _networkTopology;
        var managedNodes = MatterNodes;

        // Friendly name comes from the BOS node; the node's icon comes from its
        // first visible endpoint.
        foreach (var node in data?.Nodes ?? new List<NetworkTopologyNodeData>())
        {
            // Topology nodes with no BOS counterpart get an empty name and icon instead of
            // failing.
            var device = managedNodes.FirstOrDefault(x => x.Id == node.NodeId);
            node.Name = device?.Host.Name ?? string.Empty;
            node.Icon = device?.Endpoints.FirstOrDefault(x => !x.IsHidden)?.Image?.ObjectName ?? string.Empty;

            // The Thread version is read from the Network Commissioning
            // cluster of the node's root endpoint.
            if (node.NetworkType == "thread")
            {
                // Stays null when the node is unknown or its endpoint 0 has no Network
                // Commissioning cluster.
                node.ThreadVersion = device?.Endpoints
                    .FirstOrDefault(x => x.Id == 0)?.Clusters
                    .OfType<NetworkCommissioningCluster>()
                    .FirstOrDefault()?.ThreadVersion;
            }
        }

        return data;
    }

    [NodeFunction(DisplayName = "Start Listening", Hidden = true)]
    public void StartListening()
    {
        _driver.StartListeningAsync();
    }

    [NodeFunction(DisplayName = "Interview Node", Hidden = true)]
    public void InterviewNode(ulong nodeId)
    {
        _driver.InterviewNodeAsync(nodeId);
    }

    [NodeFunction(DisplayName = "Read Attribute", Hidden = true)]
    public void ReadAttribute(ulong nodeId, string attributePath)
    {
        _driver.ReadAttributeAsync(nodeId, attributePath);
    }

    [NodeFunction(DisplayName = "Write Attribute", Hidden = true)]
    public void WriteAttribute(ulong nodeId, string attributePath, object value)
    {
        _driver.WriteAttributeAsync(nodeId, attributePath, value);
    }

    [NodeFunction(DisplayName = "Discover Commissionable",
                  Description = "Scan the network for devices that are in commissioning mode and list them in the device log.")]
    public void DiscoverCommissionableNodes()
    {
        _driver.DiscoverCommissionableNodesAsync();
    }

    [NodeFunction(Hidden = true)]
    public List<CommissionJobInfo> GetCommissionJobInfos()
    {
        return CommissionJobTracker.GetCommissionJobInfos();
    }

    [NodeFunction(Hidden = true)]
    public void ClearAllCommissionJobs()
    {
        CommissionJobTracker.ClearAllJobs();
    }

    [NodeFunction(Hidden = true)]
    public void RemoveCommissionJob(int commissionAttemptId)
    {
        CommissionJobTracker.RemoveJob(commissionAttemptId);
    }

    [NodeFunction(DisplayName = "Get Info",
                  Description = "Refresh the fabric and version values from the Matter server.")]
    public void GetServerInfo()
    {
        _driver.GetServerInfoAsync();
    }

    [NodeFunction(DisplayName = "Set Fabric Label", Description = "Set the label other admins see for this controller's fabric.")]
    public void SetFabricLabel(string label)
    {
        FabricLabel = label;
    }

    [NodeFunction(DisplayName = "Get Fabric Label", Hidden = true)]
    public void GetFabricLabel()
    {
        _driver.GetFabricLabelAsync();
    }

    [NodeFunction(DisplayName = "Get ICD State", Hidden = true)]
    public void GetIcdState(ulong nodeId)
    {
        _driver.GetIcdStateAsync(nodeId);
    }

    [NodeFunction(DisplayName = "Register ICD", Hidden = true)]
    public void RegisterIcd(ulong nodeId, bool allowMultiAdmin)
    {
        _driver.RegisterIcdAsync(nodeId, allowMultiAdmin);
    }

    [NodeFunction(DisplayName = "Unregister ICD", Hidden = true)]
    public void UnregisterIcd(ulong nodeId, bool force)
    {
        _driver.UnregisterIcdAsync(nodeId, force);
    }

    [NodeFunction(DisplayName = "Resync ICD", Hidden = true)]
    public void ResyncIcd(ulong nodeId)
    {
        _driver.ResyncIcdAsync(nodeId);
    }

    [NodeFunction(DisplayName = "Get Vendor Names", Hidden = true)]
    public void GetVendorNames()
    {
        _driver.GetVendorNamesAsync();
    }

    [NodeFunction(DisplayName = "Check Node Update", Hidden = true)]
    public void CheckNodeSoftwareUpdate(ulong nodeId)
    {
        _driver.CheckNodeUpdateAsync(nodeId);
    }

    [NodeFunction(DisplayName = "Update Node", Hidden = true)]
    public void UpdateNodeSoftwareVersion(ulong nodeId, int softwareVersion)
    {
        _driver.UpdateNodeAsync(nodeId, softwareVersion);
    }

    /// <summary>
    /// Builds two full replacement lists: the target node's endpoint 0 ACL plus an Operate entry
    /// letting the binding node reach the target endpoint over CASE, and the binding endpoint's
    /// binding list plus an entry for the target node and endpoint. Existing entries are copied
    /// first, so sending the lists keeps them. A missing node, endpoint or cluster makes
    /// GetBosCluster throw before anything is sent.
    /// </summary>
    [NodeFunction(DisplayName = "Acl + Bind", Hidden = true)]
    public void SetAclAndBind(ulong bindingNodeId, ushort bindingNodeEndpointId, ulong targetNodeId, ushort targetNodeEndpointId)
    {
        var aclCluster = (AccessControlCluster)GetBosCluster(targetNodeId, 0, AccessControlCluster.CLUSTER_ID_UINT);
        var currentAcls = new List<AccessControlEntryObject>();
        currentAcls.AddRange(aclCluster.ACL.Select(accessControlEntryStruct => accessControlEntryStruct.ToAccessControlEntryObject()));
        var accessControlEntryInfos = currentAcls;
        accessControlEntryInfos
            .Add(new()
            {
                Privilege = (int)AccessControlEntryPrivilegeEnum.Operate,
                AuthMode = (int)AccessControlEntryAuthModeEnum.CASE,
                Subjects =
                [
                    bindingNodeId
                ],
                Targets =
                [
                    new()
                    {
                        Endpoint = targetNodeEndpointId
                    }
                ]
            });

        var bindingCluster = (BindingCluster)GetBosCluster(bindingNodeId, bindingNodeEndpointId, BindingCluster.CLUSTER_ID_UINT);
        var currentBindings = new List<TargetObject>();
        currentBindings.AddRange(bindingCluster.Binding.Select(bindingStruct => bindingStruct.ToTargetObject()));
        var newTargetInfos = currentBindings;
        newTargetInfos.Add(new()
        {
            Node = targetNodeId,
            Endpoint = targetNodeEndpointId
        });

        _driver.SetAclAndBindAsync(bindingNodeId, bindingNodeEndpointId, targetNodeId, accessControlEntryInfos, newTargetInfos);
    }

    /// <summary>
    /// Reads the target node's endpoint 0 ACL and returns without any request when AclBindingHelper
    /// already finds an entry for the binding node on that endpoint; otherwise the helper builds
    /// the updated list, which is sent to the target node alone.
    /// </summary>
    [NodeFunction(DisplayName = "Ensure Binding ACL Entry", Hidden = true)]
    public void EnsureAclEntry(ulong bindingNodeId, ushort bindingNodeEndpointId, ulong targetNodeId, ushort targetEndpointId)
    {
        var aclCluster = (AccessControlCluster)GetBosCluster(targetNodeId, 0, AccessControlCluster.CLUSTER_ID_UINT);
        if (AclBindingHelper.AclEntryAlreadyExists(aclCluster.ACL, bindingNodeId, targetEndpointId))
        {
            return;
        }

        var updatedAclEntries = AclBindingHelper.BuildUpdatedAclEntries(
            aclCluster.ACL,
            bindingNodeId,
            targetEndpointId
        );

        _driver.SetAclEntryAsync(targetNodeId, updatedAclEntries);
    }

    /// <summary>
    /// Appends an Administer entry to nodeId's endpoint 0 ACL whose subject is targetNodeId and
    /// whose target is subjectEndpoint, then sends the whole list with the copied existing entries.
    /// </summary>
    [NodeFunction(DisplayName = "Set ACL Entry", Hidden = true)]
    public void AddAclEntry(ulong nodeId, ulong targetNodeId, ushort subjectEndpoint)
    {
        var aclCluster = (AccessControlCluster)GetBosCluster(nodeId, 0, AccessControlCluster.CLUSTER_ID_UINT);
        var currentAcls = new List<AccessControlEntryObject>();
        currentAcls.AddRange(aclCluster.ACL.Select(accessControlEntryStruct => accessControlEntryStruct.ToAccessControlEntryObject()));
        var accessControlEntryInfos = currentAcls;
        accessControlEntryInfos
            .Add(new()
            {
                Privilege = (int)AccessControlEntryPrivilegeEnum.Administer,
                AuthMode = (int)AccessControlEntryAuthModeEnum.CASE,
                Subjects =
                [
                    targetNodeId
                ],
                Targets =
                [
                    new()
                    {
                        Endpoint = subjectEndpoint
                    }
                ]
            });

        _driver.SetAclEntryAsync(nodeId, accessControlEntryInfos);
    }

    /// <summary>
    /// Appends one target to the endpoint's current binding list and sends the whole list; a target
    /// that is already listed is appended again, so the sent list then holds it twice.
    /// </summary>
    [NodeFunction(DisplayName = "Set Node Binding", Hidden = true)]
    public void SetNodeBinding(ulong nodeId, ushort endpointId, ulong targetNodeId, ushort targetEndpointId)
    {
        var bindingCluster = (BindingCluster)GetBosCluster(nodeId, endpointId, BindingCluster.CLUSTER_ID_UINT);
        var currentBindings = bindingCluster.Binding.Select(bindingStruct => bindingStruct.ToTargetObject()).ToList();
        currentBindings.Add(new()
        {
            Node = targetNodeId,
            Endpoint = targetEndpointId
        });

        _driver.SetNodeBindingAsync(nodeId, endpointId, currentBindings);
    }

    /// <summary>
    /// Unknown node ids are ignored rather than thrown on, unlike GetBosNode. LastCommunicationUtc
    /// is stamped only when the node becomes available, so a node going offline keeps its last
    /// contact time.
    /// </summary>
    [NodeFunction(DisplayName = "Set Node Availability", Hidden = true)]
    public void SetBOSNodeAvailability(ulong nodeId, bool available)
    {
        var node = MatterNodes.FirstOrDefault(x => x.Id == nodeId);
        if (node == null)
        {
            return;
        }

        node.SetAvailability(available);
        if (available)
        {
            node.LastCommunicationUtc = DateTime.UtcNow;
        }
    }

    #endregion

    /// <summary>
    /// The driver is created before container initialization starts, so both exist by the time
    /// OnStartAsync runs; it receives the URL computed from the settings at this point.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();
        _driver = new(this, MatterServerWebsocketUrl);
        StartContainerInitialization();
    }

    /// <summary>
    /// For an enabled, locally hosted server the base start runs only after the container has
    /// initialized and started; off Linux, or when either step reports false, an error is logged
    /// and base.OnStartAsync is never called. A remote server or a disabled node goes straight to
    /// the base start.
    /// </summary>
    protected override async Task OnStartAsync()
    {
        if (IsLocalContainerSetup && Enabled)
        {
            if (!OperatingSystem.IsLinux())
            {
                LogDeviceMessage(
                    MessageType.Error,
                    "Matter Driver",
                    "Hosting the Matter Server container locally is only supported on Linux."
                );
                return;
            }

            // Waits for the initialization begun in OnInit; StartAsync is tried only when that
            // reported success.
            var ready = await _containerInitTask;
            if (ready)
            {
                ready = await _container.StartAsync();
            }

            if (!ready)
            {
                LogDeviceMessage(
                    MessageType.Error,
                    "Matter Driver",
                    "Matter Server container did not start. WebSocket connection will not be started."
                );
                return;
            }
        }

        await base.OnStartAsync();
    }

    /// <summary>
    /// The base stop runs first, then the container is stopped on Linux whenever one was created,
    /// even if the host type has since changed to remote.
    /// </summary>
    protected override async Task OnStopAsync()
    {
        await base.OnStopAsync();

        if (OperatingSystem.IsLinux() && _container != null)
        {
            await _container.StopAsync();
        }
    }

    /// <summary>
    /// Removes the container host data on Linux after the base deletion; any exception is logged as
    /// a device error and not rethrown, so it does not escape OnDeleted.
    /// </summary>
    public override void OnDeleted()
    {
        base.OnDeleted();

        try
        {
            if (!OperatingSystem.IsLinux())
            {
                return;
            }

            MatterServerContainerHost.DeleteHostData();
            LogDeviceMessage(
                MessageType.Message,
                "Matter Driver",
                "Deleted Matter server container data."
            );
        }
        catch (Exception ex)
        {
            LogDeviceMessage(
                MessageType.Error,
                "Matter Driver",
                "Error deleting Matter server container data.",
                ex
            );
        }
    }

    /// <summary>
    /// Does nothing off Linux or for a remote server. While an earlier initialization is still
    /// running it returns and keeps that task; otherwise it creates a new container host and starts
    /// its initialization, replacing any completed task.
    /// </summary>
    private void StartContainerInitialization()
    {
        if (!OperatingSystem.IsLinux() || !IsLocalContainerSetup)
        {
            return;
        }

        if (_containerInitTask is { IsCompleted: false })
        {
            return;
        }

        _container = new(this);
        _containerInitTask = _container.InitializeAsync();
    }

    /// <summary>
    /// Waits until the locally hosted Matter container reports healthy,
    /// or returns true immediately when this node doesn't host a container itself.
    /// </summary>
    public async Task<bool> WaitForHealthyAsync(CancellationToken ct = default)
    {
        if (!OperatingSystem.IsLinux() || !IsLocalContainerSetup || _container == null)
        {
            return true;
        }

        return await _container.WaitForHealthyAsync(ct);
    }

    #region Functions that will be used by the driver

    /// <summary>
    /// After the base connection state is set, pings are turned back on only for nodes whose
    /// EnableNodePings is set, since ServerDisconnected turns them off for every node.
    /// </summary>
    public void ServerConnected()
    {
        ConnectionEstablished();
        var enableNodePingsNodes = MatterNodes.Where(node => node.EnableNodePings);
        foreach (var matterNode in enableNodePingsNodes)
        {
            matterNode.ToggleNodePings(true);
        }
    }

    /// <summary>
    /// Resets connection state and server values and drops the stored topology, so
    /// GetNetworkTopologyData returns null; every node is marked unavailable with pings stopped
    /// until ServerConnected runs.
    /// </summary>
    public void ServerDisconnected()
    {
        ConnectionDropped();
        ClearServerInfo();
        _networkTopology = null;

        foreach (var matterNode in MatterNodes)
        {
            matterNode.Available = false;
            matterNode.ToggleNodePings(false);
        }
    }

    /// <summary>
    /// Applies the configured server log level to the connected Matter server,
    /// together with debug-level logging for the file log.
    /// </summary>
    public async Task ApplyServerLogLevelsAsync()
    {
        await _driver.SetLogLevelAsync(_serverLogLevel, MatterServerLogLevel.Debug);
    }

    /// <summary>
    /// A null message sets every value to empty, zero or false, while SchemaCompatible is still set
    /// to true.
    /// </summary>
    public void SetServerInfo(ServerInfoMessage serverInfo)
    {
        FabricId = serverInfo?.FabricId ?? string.Empty;
        CompressedFabricId = serverInfo?.CompressedFabricId ?? string.Empty;
        ServerSchemaVersion = serverInfo?.SchemaVersion ?? 0;
        MinSupportedSchemaVersion = serverInfo?.MinSupportedSchemaVersion ?? 0;
        SchemaCompatible = true;
        SdkVersion = serverInfo?.SdkVersion ?? string.Empty;
        WifiCredentialsSet = serverInfo?.WifiCredentialsSet ?? false;
        ThreadCredentialsSet = serverInfo?.ThreadCredentialsSet ?? false;
        BluetoothEnabled = serverInfo?.BluetoothEnabled ?? false;
    }

    /// <summary>
    /// FabricId, CompressedFabricId and SdkVersion keep their last values; only the schema,
    /// compatibility, credential and Bluetooth values are reset.
    /// </summary>
    public void ClearServerInfo()
    {
        ServerSchemaVersion = 0;
        MinSupportedSchemaVersion = 0;
        SchemaCompatible = false;
        WifiCredentialsSet = false;
        ThreadCredentialsSet = false;
        BluetoothEnabled = false;
    }

    public void SetNetworkTopology(NetworkTopologyData networkTopology)
    {
        _networkTopology = networkTopology;
    }

    /// <summary>
    /// This and the next two updaters find the node through GetBosNode, so an unknown or duplicated
    /// id throws before anything changes.
    /// </summary>
    public void UpdateBOSNodeIpAddress(ulong nodeId, string[] ipAddresses)
    {
        var node = GetBosNode(nodeId);
        node.UpdateIpAddresses(ipAddresses);
    }

    public void UpdateAvailableSoftwareVersion(ulong nodeId, MatterNodeAvailableVersion softwareVersion)
    {
        var node = GetBosNode(nodeId);
        node.SetAvailableSoftwareVersion(softwareVersion);
    }

    public void UpdateNodeIcdState(ulong nodeId, IcdStateData icdState)
    {
        var node = GetBosNode(nodeId);
        node.UpdateIcdState(icdState);
    }

    /// <summary>
    /// Rejects an id already present in BOS, then parses the raw attributes into endpoints and
    /// needs exactly one endpoint 0 holding exactly one Basic Information snapshot; Single throws
    /// otherwise, before the node is added.
    /// </summary>
    public void AddMatterNode(MatterNodeData matterNodeData)
    {
        if (BosMatterNodeExists(matterNodeData.NodeId))
        {
            throw new InvalidOperationException($"Node with such ID ({matterNodeData.NodeId}) already exists.");
        }

        var endpoints = ClusterParserHelper.ParseAttributesToEndpoints(matterNodeData.Attributes, matterNodeData.NodeId);

        var rootEndpoint = endpoints.Single(x => x.Id == 0);
        var basicInfo = rootEndpoint.InitialClusterSnapshots.Single(x => x.Id == BasicInformationCluster.CLUSTER_ID);

        var node = new MatterNode(matterNodeData);
        node.SetNodeBasicInfo(basicInfo);

        // Node 5 is named "[5] <vendor> - <product>", using the vendor and product names read from
        // the node.
        var bosNodeName = $"[{node.Id}] {node.VendorName} - {node.ProductName}";
        Host.AddSubnode(bosNodeName, node);

        // Bridged sub-devices carry their basic information on their own
        // endpoints; adopt it now that the endpoints are loaded.
        foreach (var bridgedEndpoint in node.Endpoints.OfType<BridgedDeviceMatterEndpoint>())
        {
            bridgedEndpoint.SetBasicInfoFromCluster();
        }

        // Once the node is in BOS, follow-up requests for its IP addresses (preferCache and scoped
        // both false), software update and ICD state are sent without waiting.
        GetNodeIPAddresses(node.Id, false, false);
        CheckNodeSoftwareUpdate(node.Id);
        GetIcdState(node.Id);
    }

    /// <summary>
    /// Merges a fresh server snapshot into an existing node: scalar fields are copied, basic info
    /// is reapplied and endpoints are matched by id. For current endpoints {0,1,2} and new ones
    /// {0,1,3}, endpoint 2 is removed, 0 and 1 have their clusters reparsed and snapshots replaced,
    /// and 3 is added.
    /// </summary>
    public void UpdateMatterNode(MatterNode currentNode, MatterNodeData newMatterNodeData)
    {
        currentNode.DateCommissionedUtc = newMatterNodeData.DateCommissionedUtc;
        currentNode.LastInterviewUtc = newMatterNodeData.LastInterviewUtc;
        currentNode.InterviewVersion = newMatterNodeData.InterviewVersion;
        currentNode.Available = newMatterNodeData.Available;
        currentNode.IsBridge = newMatterNodeData.IsBridge;

        if (currentNode.Available)
        {
            currentNode.LastCommunicationUtc = DateTime.UtcNow;
        }

        var newEndpoints = ClusterParserHelper.ParseAttributesToEndpoints(newMatterNodeData.Attributes, newMatterNodeData.NodeId);

        var rootEndpoint = newEndpoints.Single(x => x.Id == 0);
        var basicInfo = rootEndpoint.InitialClusterSnapshots.Single(x => x.Id == BasicInformationCluster.CLUSTER_ID);

        // The version string is captured before basic info is reapplied, so only a changed version
        // sends a new update check.
        var oldSoftwareVersion = currentNode.SoftwareVersionString;

        currentNode.SetNodeBasicInfo(basicInfo);

        if (currentNode.SoftwareVersionString != oldSoftwareVersion)
        {
            CheckNodeSoftwareUpdate(currentNode.Id);
        }

        var currentEndpointIDs = currentNode.Endpoints.Select(x => x.Id);
        var newEndpointIDs = newEndpoints.Select(x => x.Id);

        // Ids present on the node but absent from the new snapshot are the ones removed.
        var endpointsToRemove = currentEndpointIDs.Except(newEndpointIDs);
        currentNode.RemoveEndpointsFromBos(endpointsToRemove);

        foreach (var newEndpoint in newEndpoints)
        {
            var matchingEndpoint = currentNode.Endpoints.SingleOrDefault(x => x.Id == newEndpoint.Id);

            if (matchingEndpoint != null)
            {
                foreach (var newCluster in newEndpoint.InitialClusterSnapshots)
                {
                    var matchingCluster = matchingEndpoint.Clusters.SingleOrDefault(x => x.Id == newCluster.Id);
                    // Clusters that appear only in the new snapshot get no reparse here; matching
                    // clusters reparse the new attribute values in place.
                    matchingCluster?.ParseAttributes(newCluster.AttributeValueObjects);
                }

                matchingEndpoint.InitialClusterSnapshots = newEndpoint.InitialClusterSnapshots;

                if (matchingEndpoint is BridgedDeviceMatterEndpoint matchingBridgedEndpoint
                    && newEndpoint is BridgedDeviceMatterEndpoint newBridgedEndpoint)
                {
                    matchingBridgedEndpoint.PartsList = newBridgedEndpoint.PartsList;
                }

                matchingEndpoint.AddClusterSnapshots();
            }
            else
            {
                currentNode.AddEndpointToBos(newEndpoint);
            }
        }

        // Refresh sub-device basic information that lives on the sub-device endpoints.
        foreach (var bridgedEndpoint in currentNode.Endpoints.OfType<BridgedDeviceMatterEndpoint>())
        {
            bridgedEndpoint.SetBasicInfoFromCluster();
        }
    }

    /// <summary>
    /// Loops over the snapshot list from MatterNodes, so removing each host during the loop does
    /// not disturb the enumeration.
    /// </summary>
    public void RemoveAllBosMatterNodes()
    {
        foreach (var node in MatterNodes)
        {
            node.Host.Remove();
        }
    }

    /// <summary>
    /// Missing ids are ignored; Single then throws if the id occurs more than once.
    /// </summary>
    public void RemoveBosMatterNode(ulong nodeId)
    {
        if (!BosMatterNodeExists(nodeId))
        {
            return;
        }

        var node = MatterNodes.Single(x => x.Id == nodeId);
        node.Host.Remove();
    }

    /// <summary>
    /// Unlike SetWifiCredentials this awaits the driver, and it sends nothing when either cached
    /// value is null or empty.
    /// </summary>
    public async Task TryUseCachedWifiCredentialsAsync()
    {
        if (!string.IsNullOrEmpty(CachedWiFiSSID) && !string.IsNullOrEmpty(CachedWiFiPass))
        {
            LogDeviceMessage(
                MessageType.Message,
                "Matter Driver",
                "Using cached wifi credentials."
            );

            await _driver.SetWifiCredentialsAsync(CachedWiFiSSID, CachedWiFiPass);
        }
    }

    /// <summary>
    /// Sends the cached dataset only when it is non-empty, and awaits the driver.
    /// </summary>
    public async Task TryUseCachedThreadCredentialsAsync()
    {
        if (!string.IsNullOrEmpty(CachedThreadDataset))
        {
            LogDeviceMessage(
                MessageType.Message,
                "Matter Driver",
                "Using cached thread credentials."
            );

            await _driver.SetThreadDatasetAsync(CachedThreadDataset);
        }
    }

    /// <summary>
    /// GetBosCluster throws for an unknown node, endpoint or cluster before any value is set; the
    /// owning node's LastCommunicationUtc is stamped only after the attribute has been applied.
    /// </summary>
    public void UpdateNodeAttribute(ulong nodeId, ushort endpointId, uint clusterId, uint attributeId, object newValue)
    {
        var cluster = GetBosCluster(nodeId, endpointId, clusterId);
        cluster.SetAttribute(attributeId, newValue);
        cluster.MatterNode.LastCommunicationUtc = DateTime.UtcNow;
    }

    /// <summary>
    /// Same lookup and stamping as UpdateNodeAttribute, but the cluster receives the event id and
    /// its data instead of an attribute value.
    /// </summary>
    public void HandleClusterEvent(NodeEventMessage nodeEvent)
    {
        var cluster = GetBosCluster(nodeEvent.NodeId, nodeEvent.EndpointId, nodeEvent.ClusterId);
        cluster.HandleEvent(nodeEvent.EventId, nodeEvent.Data);
        cluster.MatterNode.LastCommunicationUtc = DateTime.UtcNow;
    }

    #endregion

    #region Utility

    /// <summary>
    /// Collects every node with the id so duplicates can be detected: two or more matches throw
    /// MatterDuplicateNodeInBosException, none throws MatterNodeNotFoundInBosException, exactly one
    /// is returned.
    /// </summary>
    public MatterNode GetBosNode(ulong nodeId)
    {
        var nodes = new List<MatterNode>();
        nodes.AddRange(MatterNodes.Where(x => x.Id == nodeId));

        if (nodes.Count > 1)
        {
            throw new MatterDuplicateNodeInBosException($"Multiple nodes with the same ID ({nodeId}) found in BOS.");
        }

        return nodes.FirstOrDefault() ?? throw new MatterNodeNotFoundInBosException($"Could not find node (NodeId: {nodeId}).");
    }

    /// <summary>
    /// With BOS nodes 1, 2 and 3 and fetched ids {1, 3}, only node 2 is removed; the ids come from
    /// the snapshot list, so removals during the loop do not disturb it.
    /// </summary>
    public void RemoveUnfetchedNodesFromBos(IEnumerable<ulong> fetchedNodeIds)
    {
        var nodesToRemove = MatterNodes.Select(x => x.Id).Where(x => !fetchedNodeIds.Contains(x));

        foreach (var nodeToRemove in nodesToRemove)
        {
            RemoveBosMatterNode(nodeToRemove);
        }
    }

    /// <summary>
    /// A missing endpoint throws MatterEndpointNotFoundInBosException; two endpoints sharing the id
    /// make SingleOrDefault throw InvalidOperationException.
    /// </summary>
    public MatterEndpoint GetBosEndpoint(ulong nodeId, ushort endpointId)
    {
        return GetBosNode(nodeId)
                .Endpoints
                .SingleOrDefault(ep => ep.Id == endpointId)
           ?? throw new MatterEndpointNotFoundInBosException($"Could not find endpoint (NodeId: {nodeId}, EndpointId: {endpointId}).");
    }

    public void RemoveBosMatterEndpoint(ulong nodeId, ushort endpointId)
    {
        GetBosEndpoint(nodeId, endpointId).Host.Remove();
    }

    /// <summary>
    /// The cluster Id is converted through int to uint to compare with the raw clusterId; a missing
    /// cluster throws MatterClusterNotFoundInBosException and a duplicated id throws from
    /// SingleOrDefault.
    /// </summary>
    public ClusterBase GetBosCluster(ulong nodeId, ushort endpointId, uint clusterId)
    {
        return GetBosEndpoint(nodeId, endpointId)
                .Clusters
                .SingleOrDefault(cluster => (uint)(int)cluster.Id == clusterId)
           ?? throw new MatterClusterNotFoundInBosException($"Could not find cluster (NodeId: {nodeId}, EndpointId: {endpointId}, ClusterId: {clusterId}).");
    }

    public bool BosMatterNodeExists(ulong nodeId)
    {
        return MatterNodes.Any(x => x.Id == nodeId);
    }

    /// <summary>
    /// Gives the BOS name in single quotes for a known node and the bare numeric id otherwise, for
    /// use inside messages.
    /// </summary>
    public string DescribeNode(ulong nodeId)
    {
        var node = MatterNodes.FirstOrDefault(x => x.Id == nodeId);
        return node is not null
            ? $"'{node.Host.Name}'"
            : $"{nodeId}";
    }

    /// <summary>
    /// Logs under the source "RenriLia.Matter"; when Host.Server is null the message is dropped
    /// without error.
    /// </summary>
    public void LogDeviceMessage(MessageType type, string device, string message, Exception ex = null)
    {
        Host.Server?.LogDeviceMessage(type, "RenriLia.Matter", device, message, ex);
    }

    /// <summary>
    /// Picks the WriteDebug overload by whether data is null, so a null data argument never reaches
    /// the three-argument form.
    /// </summary>
    public void LogDebugMessage(BOSCommon.Log.Data.DebugLogSourceType type, string msg, string data = null)
    {
        if (data is not null)
        {
            WriteDebug(type, msg, data);
        }
        else
        {
            WriteDebug(type, msg);
        }
    }

    #endregion
}
