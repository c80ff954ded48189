using BOSCommon.Log.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Driver;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.MatterMessageModels;

namespace RenriLia.Matter;

/// <summary>
/// Represents a node (device) in the Matter fabric.
/// </summary>
[Serializable]
[NodeInfo(DisplayName = "Matter Node", Icon = "MatterNode.svg", Info = "Matter node.")]
public class MatterNode : NodeBase
{
    /// <summary>
    /// Relationship to the parent Matter server node.
    /// </summary>
    public IBOSMatterServer MatterServer => (IBOSMatterServer)Host.GetParentObject(typeof(IBOSMatterServer));

    /// <summary>
    /// List of endpoints associated with this node.
    /// </summary>
    public List<MatterEndpoint> Endpoints
    {
        get
        {
            // A new list is built on every read, so adding to or removing from the result does not
            // change the tree.
            List<MatterEndpoint> endpoints = new();
            endpoints.AddRange(Host.GetDescendantsNodeObjectsOfType<MatterEndpoint>());
            return endpoints;
        }
    }

    /// <summary>
    /// During the OnInit method, this is set to the list of endpoints which were initially provided by the object matter data.
    /// Once the endpoints are added to BOS, this is set to an empty list.
    /// </summary>
    private List<MatterEndpoint> InitialEndpoints
    {
        get => _initialEndpoints;
        set { _initialEndpoints = value; OnPropertyChanged(nameof(InitialEndpoints)); }
    }

    /// <summary>
    /// Field for the initial endpoints of the node.
    /// </summary>
    private List<MatterEndpoint> _initialEndpoints = new();

    /// <summary>
    /// Field for the multi-admin manual code of the node.
    /// </summary>
    private string _multiAdminManualCode = string.Empty;

    /// <summary>
    /// Field for the multi-admin QR code of the node.
    /// </summary>
    private string _multiAdminQrCode = string.Empty;

    private int _multiAdminTimeout;
    private DateTime _multiAdminExpiresUtc;

    private string _softwareVersionString = string.Empty;
    private string _availableSoftwareVersionString = string.Empty;

    private CancellationTokenSource? _cancellationToken;

    private bool _enableNodePings;
    private int _pingIntervalInSeconds;

    private int _availableVersion;
    private string _productName = string.Empty;
    private string _productLabel = string.Empty;
    private string _nodeLabel = string.Empty;
    private string _vendorName = string.Empty;
    private string _location = string.Empty;
    private string _productUrl = string.Empty;
    private ulong _id;
    private DateTime _dateCommissionedUtc;
    private DateTime _lastInterviewUtc;
    private string _hardwareVersionString = string.Empty;
    private string _matterVersion = string.Empty;
    private int _interviewVersion;
    private string _serialNumber = string.Empty;
    private bool _isBridge;
    private List<string> _ipAddresses = new();
    private MultiAdminManager _multiAdminManager = default!;
    private bool _available;
    private int _availableMinutes;
    private int _unavailableMinutes;
    private DateTime? _lastCommunicationUtc;
    private DateTime? _availableSoftwareVersionTimeCheckedUtc;
    private bool _icdSupported;
    private bool _icdLitSupported;
    private bool _icdRegistered;
    private string _icdOperatingMode = string.Empty;
    private bool _icdAwake;
    private DateTime? _icdNextCheckinUtc;

    /// <summary>
    /// Constructor for the MatterNode class.
    /// </summary>
    /// <param name="matterNodeData">Raw data from the matter driver about the node.</param>
    public MatterNode(MatterNodeData matterNodeData)
    {
        // This is the default window length in seconds, used for the commissioning window and for
        // the code expiry time.
        MultiAdminTimeout = 300;
        Id = matterNodeData.NodeId;
        DateCommissionedUtc = matterNodeData.DateCommissionedUtc;
        LastInterviewUtc = matterNodeData.LastInterviewUtc;
        InterviewVersion = matterNodeData.InterviewVersion;
        Available = matterNodeData.Available;
        IsBridge = matterNodeData.IsBridge;

        // Only a node reported as available gets a last-communication time. Otherwise it stays
        // null, and LastCommunication shows no value.
        if (Available)
        {
            LastCommunicationUtc = DateTime.UtcNow;
        }

        // Endpoints are only parsed here and are not yet in the tree. The host is not available
        // until OnInit, which calls AddInitialEndpoints.
        InitialEndpoints = ClusterParserHelper.ParseAttributesToEndpoints(matterNodeData.Attributes,
            matterNodeData.NodeId);
    }

    /// <summary>
    /// Parameterless constructor used for deserialization of the node.
    /// Do not remove or change.
    /// </summary>
    public MatterNode()
    {

    }

    /// <summary>
    /// OnInit override method.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();
        AddInitialEndpoints();
    }

    /// <summary>
    /// Adds all the endpoints provided on node creation from the matter driver.
    /// </summary>
    public void AddInitialEndpoints()
    {
        //Keep track of endpoints that are being added, in case there are duplicate values
        HashSet<ushort> addedEndpoints = new(Endpoints.Select(x => x.Id));
        // The set is seeded with endpoints already in the tree, so running this a second time,
        // such as after deserialization with existing children, adds no duplicates.
        foreach (MatterEndpoint endpoint in InitialEndpoints)
        {
            //If and endpoint id has already been found / added, skip this endpoint
            if (addedEndpoints.Contains(endpoint.Id))
            {
                continue;
            }

            NodeHost host = Host.AddSubnode($"[{endpoint.Id}] {endpoint.EndpointName}", endpoint);
            addedEndpoints.Add(endpoint.Id);

            //If it's a bridged endpoint add the sub endpoints as well as children
            if (endpoint is BridgedDeviceMatterEndpoint bridgedEndpoint)
            {
                // The ids in the parts list are matched against the same initial list. Children
                // are nested under the bridged endpoint's host rather than the node.
                List<ushort> subEndpointsIds = bridgedEndpoint.PartsList;

                // A child that appears earlier in InitialEndpoints than its bridge has already
                // been added at the top level. It is then skipped here and is not moved under the
                // bridge.
                foreach (MatterEndpoint subEndpoint in InitialEndpoints.Where(x => subEndpointsIds.Contains(x.Id)))
                {
                    //If and endpoint id has already been found / added, skip this endpoint
                    if (addedEndpoints.Contains(subEndpoint.Id))
                    {
                        continue;
                    }

                    host.AddSubnode($"[{subEndpoint.Id}] {subEndpoint.EndpointName}", subEndpoint);
                    addedEndpoints.Add(subEndpoint.Id);
                }
            }
        }

        // The list is cleared after use, so a later OnInit adds nothing new; the tree becomes the
        // only source of endpoints.
        InitialEndpoints = new List<MatterEndpoint>();
    }

    /// <summary>
    /// OnCreate override method.
    /// </summary>
    protected override void OnCreate()
    {
        base.OnCreate();

        // OnCreate runs only for new nodes. It sets the defaults directly on the fields, bypassing
        // the EnableNodePings setter, so no ping task starts and no server lookup is made.
        _enableNodePings = false;
        _pingIntervalInSeconds = 60;
        MultiAdminManager = new MultiAdminManager();
    }

    /// <summary>
    /// Override method that is called when this node is stopped.
    /// </summary>
    protected override async Task OnStopAsync()
    {
        // The ping loop is cancelled before the base stop runs, so no pings are sent to a node
        // that is stopping.
        ToggleNodePings(false);
        await base.OnStopAsync();
    }

    /// <summary>
    /// Override method that is called when the node is deleted.
    /// </summary>
    public override void OnDeleted()
    {
        base.OnDeleted();
        // The node is also removed from the fabric whenever it is deleted from the tree, not only
        // through RemoveNodeFromFabric.
        MatterServer.RemoveNodeFromFabric(Id);
    }

    #region Properties

    #region Multi Admin

    /// <summary>
    /// Gets or sets the timeout in seconds for the multi-admin commissioning window.
    /// </summary>
    [NodeSetting(DisplayName = "Multi Admin Timeout (s)",
        Description = "Timeout in seconds for the multi-admin commissioning window to stay active.",
        Category = "Multi Admin",
        Restart = false)]
    public int MultiAdminTimeout
    {
        get => _multiAdminTimeout;
        set
        {
            _multiAdminTimeout = value;
            OnPropertyChanged(nameof(MultiAdminTimeout));
        }
    }

    /// <summary>
    /// Hidden property. Stores the UTC timestamp when the multi-admin commissioning window expires.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public DateTime MultiAdminExpiresUtc
    {
        get => _multiAdminExpiresUtc;
        set
        {
            _multiAdminExpiresUtc = value;
            // MultiAdminActive depends on this expiry, so it is raised together with it.
            OnPropertyChanged(nameof(MultiAdminActive));
            OnPropertyChanged(nameof(MultiAdminExpiresUtc));
        }
    }

    /// <summary>
    /// Gets or sets the multi-admin commissioning manual code. Hidden property to store the value.
    /// </summary>
    [NodeSetting(DisplayName = "Multi Admin Manual Code", Category = "Multi Admin", ReadOnly = true, Hidden = true,
        PasswordField = true)]
    public string MultiAdminManualCode
    {
        get => _multiAdminManualCode;
        // MultiAdminActive also depends on the manual code, so it is raised whenever the code
        // changes.
        set { _multiAdminManualCode = value; OnPropertyChanged(nameof(MultiAdminActive)); OnPropertyChanged(nameof(MultiAdminManualCode)); }
    }

    /// <summary>
    /// Gets or sets the multi-admin commissioning QR code. Hidden property to store the value.
    /// </summary>
    [NodeSetting(DisplayName = "Multi Admin QR Code", Category = "Multi Admin", ReadOnly = true, Hidden = true,
        PasswordField = true)]
    public string MultiAdminQrCode
    {
        get => _multiAdminQrCode;
        set { _multiAdminQrCode = value; OnPropertyChanged(nameof(MultiAdminQrCode)); }
    }

    /// <summary>
    /// Gets or sets the multi admin manager for the Matter node.
    /// </summary>
    [NodeSetting(DisplayName = "Multi Admin", Description = "Manager for multi admin commissioning.",
        Category = "Multi Admin")]
    public MultiAdminManager MultiAdminManager
    {
        get => _multiAdminManager;
        set { _multiAdminManager = value; OnPropertyChanged(nameof(MultiAdminManager)); }
    }

    #endregion
    /// <summary>
    /// Gets or sets the available software version string for the node.
    /// </summary>
    [NodeSetting(DisplayName = "Available Software Version",
        Description = "The newest software version available for this node.",
        Category = "Update", ReadOnly = true)]
    public string AvailableSoftwareVersionString
    {
        get => _availableSoftwareVersionString;
        set { _availableSoftwareVersionString = value; OnPropertyChanged(nameof(AvailableSoftwareVersionString)); }
    }

    /// <summary>
    /// Hidden property to set the UTC timestamp of the last software version check.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public DateTime? AvailableSoftwareVersionTimeCheckedUtc
    {
        get => _availableSoftwareVersionTimeCheckedUtc;
        set
        {
            _availableSoftwareVersionTimeCheckedUtc = value;
            OnPropertyChanged(nameof(AvailableSoftwareVersionTimeChecked));
            OnPropertyChanged(nameof(AvailableSoftwareVersionTimeCheckedUtc));
        }
    }

    /// <summary>
    /// Gets the last time the software version was checked for this node.
    /// </summary>
    [NodeSetting(DisplayName = "Last Update Check", Description = "The time when the software update was last checked.",
        Category = "Update", ReadOnly = true)]
    public DateTime? AvailableSoftwareVersionTimeChecked => AvailableSoftwareVersionTimeCheckedUtc?.ToLocalTime();

    /// <summary>
    /// Gets or sets whether to enable pinging the node to check its availability at regular intervals.
    /// </summary>
    [NodeSetting(DisplayName = "Enable Node Pings", Description = "Enable or disable periodic pings to check node availability.",
        Category = "Availability")]
    public bool EnableNodePings
    {
        get => _enableNodePings;
        set
        {
            // Returning early on an unchanged value stops the ping task from being restarted
            // needlessly.
            if (_enableNodePings == value)
                return;

            _enableNodePings = value;
            OnPropertyChanged(nameof(EnableNodePings));

            // While the server is disconnected, the setting is stored but pings do not start, and
            // the node is marked unavailable. ToggleNodePings is not called on this path, so a
            // ping loop that is already running is not cancelled here.
            if (!MatterServer!.Connected)
            {
                Available = false;
                return;
            }

            ToggleNodePings(EnableNodePings);
        }
    }

    /// <summary>
    /// Gets or sets the ping interval in seconds for checking node availability at regular intervals.
    /// </summary>
    [NodeSetting(DisplayName = "Ping Interval (s)",
        Description = "Interval in seconds between consecutive pings.",
        Category = "Availability", FilterPropertyName = nameof(EnableNodePings), FilterPropertyValue = true)]
    public int PingIntervalInSeconds
    {
        get => _pingIntervalInSeconds;
        set
        {
            if (_pingIntervalInSeconds == value)
                return;

            // Values below 1 are clamped to 1 second, so Task.Delay never gets a zero or negative
            // interval. The equality check compares the raw value, so setting 0 again after it was
            // clamped to 1 still reaches this line.
            _pingIntervalInSeconds = value < 1 ? 1 : value;
            OnPropertyChanged(nameof(PingIntervalInSeconds));

            // The ping loop is restarted only when setter actions are enabled. This stops a
            // restart while values are being loaded.
            if (!PropertiesSetterActionEnabled)
                return;

            // The loop reads PingIntervalInSeconds on every iteration, but restarting cancels the
            // current delay so the new interval applies at once.
            ToggleNodePings(EnableNodePings);
        }
    }
    #region Node Info

    /// <summary>
    /// Hidden property to store the software version.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public int AvailableVersion
    {
        get => _availableVersion;
        // UpdateAvailable is computed from this value, so its change is raised as well.
        set { _availableVersion = value; OnPropertyChanged(nameof(UpdateAvailable)); OnPropertyChanged(nameof(AvailableVersion)); }
    }

    /// <summary>
    /// Gets or sets the product name for the device.
    /// </summary>
    [NodeSetting(DisplayName = "Product Name", Description = "The name of the product.", Category = "Info", ReadOnly = true)]
    public string ProductName
    {
        get => _productName;
        set { _productName = value; OnPropertyChanged(nameof(ProductName)); }
    }

    /// <summary>
    /// Gets or sets the product label for the device.
    /// </summary>
    [NodeSetting(DisplayName = "Product Label", Description = "A user-friendly label for the product.", Category = "Info",
        ReadOnly = true)]
    public string ProductLabel
    {
        get => _productLabel;
        set { _productLabel = value; OnPropertyChanged(nameof(ProductLabel)); }
    }

    /// <summary>
    /// Gets or sets the node label for the device. This is set by the user in the commissioning process / via the device itself.
    /// </summary>
    [NodeSetting(DisplayName = "Node Label",
        Description = "A user defined name for the node, set on the device itself during commissioning.",
        Category = "Info", ReadOnly = true)]
    public string NodeLabel
    {
        get => _nodeLabel;
        set { _nodeLabel = value; OnPropertyChanged(nameof(NodeLabel)); }
    }

    /// <summary>
    /// Gets or sets the vendor name for the device.
    /// </summary>
    [NodeSetting(DisplayName = "Vendor Name", Description = "The name of the product vendor.", Category = "Info",
        ReadOnly = true)]
    public string VendorName
    {
        get => _vendorName;
        set { _vendorName = value; OnPropertyChanged(nameof(VendorName)); }
    }

    /// <summary>
    /// Gets or sets the location of the device.
    /// </summary>
    [NodeSetting(DisplayName = "Location", Description = "The physical location of the node.", Category = "Info",
        ReadOnly = true)]
    public string Location
    {
        get => _location;
        set { _location = value; OnPropertyChanged(nameof(Location)); }
    }

    /// <summary>
    /// Gets or sets the product URL for the device.
    /// </summary>
    [NodeSetting(DisplayName = "Product Url", Description = "The URL for product-related information.",
        Category = "Info", ReadOnly = true)]
    public string ProductUrl
    {
        get => _productUrl;
        set { _productUrl = value; OnPropertyChanged(nameof(ProductUrl)); }
    }

    /// <summary>
    /// Gets or sets the node ID for the Matter device.
    /// </summary>
    [NodeSetting(DisplayName = "Node ID", Description = "The unique identifier for the Matter node.", Category = "Info",
        ReadOnly = true)]
    public ulong Id
    {
        get => _id;
        set { _id = value; OnPropertyChanged(nameof(Id)); }
    }

    /// <summary>
    /// Hidden property to set the date and time when the device was commissioned in UTC.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public DateTime DateCommissionedUtc
    {
        get => _dateCommissionedUtc;
        set
        {
            _dateCommissionedUtc = value;
            OnPropertyChanged(nameof(DateCommissioned));
            OnPropertyChanged(nameof(DateCommissionedUtc));
        }
    }

    /// <summary>
    /// Gets the date and time when the node was commissioned in local time.
    /// </summary>
    [NodeSetting(DisplayName = "Date Commissioned",
        Description = "The date and time when the node was commissioned.", Category = "Info", ReadOnly = true)]
    public DateTime DateCommissioned => DateCommissionedUtc.ToLocalTime();

    /// <summary>
    /// Hidden property to set the date and time since the last interview for the device in UTC.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public DateTime LastInterviewUtc
    {
        get => _lastInterviewUtc;
        set
        {
            _lastInterviewUtc = value;
            OnPropertyChanged(nameof(LastInterview));
            OnPropertyChanged(nameof(LastInterviewUtc));
        }
    }

    /// <summary>
    /// Gets the last time the device was interviewed in local time.
    /// </summary>
    [NodeSetting(DisplayName = "Last Interview",
        Description = "The date and time when the node was last interviewed by the server.", Category = "Info",
        ReadOnly = true)]
    public DateTime LastInterview => LastInterviewUtc.ToLocalTime();

    /// <summary>
    /// Gets or sets the software version string for the device.
    /// </summary>
    [NodeSetting(DisplayName = "Software Version", Description = "The current software version of the node.", Category = "Info", ReadOnly = true)]
    public string SoftwareVersionString
    {
        get => _softwareVersionString;
        set { _softwareVersionString = value; OnPropertyChanged(nameof(SoftwareVersionString)); }
    }

    /// <summary>
    /// Gets or sets the hardware version string of the matter node.
    /// </summary>
    [NodeSetting(DisplayName = "Hardware Version", Description = "The hardware version of the node.", Category = "Info", ReadOnly = true)]
    public string HardwareVersionString
    {
        get => _hardwareVersionString;
        set { _hardwareVersionString = value; OnPropertyChanged(nameof(HardwareVersionString)); }
    }

    /// <summary>
    /// Gets or sets the Matter specification version this node was certified against.
    /// </summary>
    [NodeSetting(DisplayName = "Matter Version", Description = "The Matter specification version this node was certified against. Shown as <=1.2 for devices before version 1.3", Category = "Info", ReadOnly = true)]
    public string MatterVersion
    {
        get => _matterVersion;
        set { _matterVersion = value; OnPropertyChanged(nameof(MatterVersion)); }
    }

    /// <summary>
    /// Gets or sets the interview version of the matter node.
    /// </summary>
    [NodeSetting(DisplayName = "Interview Version", Description = "The interview version of the node.", Category = "Info", ReadOnly = true)]
    public int InterviewVersion
    {
        get => _interviewVersion;
        set { _interviewVersion = value; OnPropertyChanged(nameof(InterviewVersion)); }
    }

    /// <summary>
    /// Gets or sets the serial number of the matter node.
    /// </summary>
    [NodeSetting(DisplayName = "Serial Number", Description = "The serial number of the node.", Category = "Info", ReadOnly = true)]
    public string SerialNumberString
    {
        get => _serialNumber;
        set { _serialNumber = value; OnPropertyChanged(nameof(SerialNumberString)); }
    }

    /// <summary>
    /// Gets or sets whether the matter node is a bridge or not.
    /// </summary>
    [NodeSetting(DisplayName = "Is a Matter Bridge",
        Description = "Indicates if the node is a Matter bridge.", Category = "Info",
        ReadOnly = true)]
    public bool IsBridge
    {
        get => _isBridge;
        set { _isBridge = value; OnPropertyChanged(nameof(IsBridge)); }
    }

    /// <summary>
    /// Gets or sets the IP addresses associated with the node.
    /// </summary>
    [NodeSetting(DisplayName = "IP Addresses", Description = "List of IP addresses associated with the node.",
        Category = "Info", ReadOnly = true)]
    public List<string> IpAddresses
    {
        get => _ipAddresses;
        set { _ipAddresses = value; OnPropertyChanged(nameof(IpAddresses)); }
    }
    #endregion
    #region Node Values

    /// <summary>
    /// Gets or sets whether this node is available / reachable.
    /// </summary>
    [NodeValue(DisplayName = "Available", Description = "Indicates whether the node is currently reachable.", ReadOnly = true, Template = "Label")]
    public bool Available
    {
        get => _available;
        set
        {
            _available = value;
            OnPropertyChanged(nameof(Available));
        }
    }

    /// <summary>
    /// Hidden value representing the amount of time this node has been available for.
    /// </summary>
    [NodeValue(Hidden = true, IncludeInMonitorLog = false)]
    public int AvailableMinutes
    {
        get => _availableMinutes;
        set
        {
            _availableMinutes = value;
            OnPropertyChanged(nameof(AvailabilityPercent));
            OnPropertyChanged(nameof(AvailabilityTrackingDuration));
            OnPropertyChanged(nameof(AvailableMinutes));
        }
    }

    /// <summary>
    /// Hidden value representing the amount of time this node has been unavailable for.
    /// </summary>
    [NodeValue(Hidden = true, IncludeInMonitorLog = false)]
    public int UnavailableMinutes
    {
        get => _unavailableMinutes;
        set
        {
            _unavailableMinutes = value;
            OnPropertyChanged(nameof(AvailabilityPercent));
            OnPropertyChanged(nameof(AvailabilityTrackingDuration));
            OnPropertyChanged(nameof(UnavailableMinutes));
        }
    }

    /// <summary>
    /// Gets the percentage of time this node has been available for.
    /// If no time has been tracked yet, defaults to 100%.
    /// </summary>
    [NodeValue(DisplayName = "Availability percentage", Description = "Percentage of time the node was available for.", Unit = "%", ReadOnly = true, IncludeInMonitorLog = false, Template = "Percent [%]")]
    public double AvailabilityPercent
    {
        get
        {
            // With no minutes tracked, this returns 100% instead of dividing by zero. For example,
            // 90 available and 10 unavailable minutes give 90.0.
            int totalMinutes = AvailableMinutes + UnavailableMinutes;
            if (totalMinutes == 0)
                return 100;

            // The result is rounded to two decimals. For example, 2 of 3 minutes gives 66.67.
            return Math.Round(100.0 * AvailableMinutes / totalMinutes, 2);
        }
    }

    /// <summary>
    /// Gets the amount of minutes / time that availability tracking has been observing towards the node.
    /// </summary>
    [NodeValue(DisplayName = "Availability Tracking Duration", Description = "How long the node availability has been tracked for.", ReadOnly = true, IncludeInMonitorLog = false)]
    public string AvailabilityTrackingDuration => MatterTimestampHelper.ToFormattedString(TimeSpan.FromMinutes(AvailableMinutes + UnavailableMinutes));

    /// <summary>
    /// Sets the availability of the node and requests a fresh snapshot when it transitions to available.
    /// </summary>
    public void SetAvailability(bool available)
    {
        // This uses a non-short-circuit '&', but both operands are plain bools, so the result
        // matches '&&'. A snapshot is requested only on the false-to-true transition, before the
        // flag is set. Setting it first would hide the transition.
        if (!Available & available)
        {
            MatterServer.GetNode(Id);
        }

        Available = available;
    }

    /// <summary>
    /// Hidden value storing the last communication time with this node, in UTC.
    /// </summary>
    [NodeValue(Hidden = true, IncludeInMonitorLog = false)]
    public DateTime? LastCommunicationUtc
    {
        get => _lastCommunicationUtc;
        set
        {
            _lastCommunicationUtc = value;
            OnPropertyChanged(nameof(LastCommunication));
            OnPropertyChanged(nameof(LastCommunicationUtc));
        }
    }

    /// <summary>
    /// Gets the last time the node was communicated with.
    /// </summary>
    [NodeValue(DisplayName = "Last Communication", Description = "The date and time of the last communication with the node.", ReadOnly = true, IncludeInMonitorLog = false)]
    public DateTime? LastCommunication => LastCommunicationUtc?.ToLocalTime();

    /// <summary>
    /// Calculated property returning true if an update is available for the matter node.
    /// </summary>
    [NodeValue(DisplayName = "Update Available", Description = "Indicates whether a newer software version is available for this node.", ReadOnly = true, Template = "Label")]
    public bool UpdateAvailable => AvailableVersion > 0;

    /// <summary>
    /// Calculated property returning true if the multi-admin manual code is set and the expiry time has not passed yet.
    /// </summary>
    [NodeValue(DisplayName = "Multi Admin Active", Description = "Indicates if the multi-admin commissioning window is currently active.", ReadOnly = true, Template = "Label")]
    public bool MultiAdminActive => DateTime.UtcNow < MultiAdminExpiresUtc && !string.IsNullOrEmpty(MultiAdminManualCode);
    #endregion
    #region Node ICD Info/Values

    /// <summary>
    /// Gets or sets whether the node is an ICD (intermittently connected / battery) device.
    /// </summary>
    [NodeSetting(DisplayName = "ICD Supported",
        Description = "Indicates if the node is an intermittently connected (battery powered) device.",
        Category = "ICD", ReadOnly = true)]
    public bool IcdSupported
    {
        get => _icdSupported;
        set { _icdSupported = value; OnPropertyChanged(nameof(IcdSupported)); }
    }

    /// <summary>
    /// Gets or sets whether the ICD supports the long idle time (LIT) operating mode.
    /// </summary>
    [NodeSetting(DisplayName = "ICD LIT Supported",
        Description = "Indicates if the node supports the long idle time (LIT) operating mode.",
        Category = "ICD", ReadOnly = true, FilterPropertyName = nameof(IcdSupported), FilterPropertyValue = true)]
    public bool IcdLitSupported
    {
        get => _icdLitSupported;
        set { _icdLitSupported = value; OnPropertyChanged(nameof(IcdLitSupported)); }
    }

    /// <summary>
    /// Gets whether the controller is currently registered for check-ins on the ICD.
    /// </summary>
    [NodeValue(DisplayName = "ICD Registered",
        Description = "Indicates if this controller is registered for check-ins on the node.",
        ReadOnly = true, FilterPropertyName = nameof(IcdSupported), FilterPropertyValue = true, Template = "Label")]
    public bool IcdRegistered
    {
        get => _icdRegistered;
        set { _icdRegistered = value; OnPropertyChanged(nameof(IcdRegistered)); }
    }

    /// <summary>
    /// Gets the ICD's current operating mode (SIT or LIT).
    /// </summary>
    [NodeValue(DisplayName = "ICD Operating Mode",
        Description = "The node's current operating mode: SIT (short idle time) or LIT (long idle time).",
        ReadOnly = true, FilterPropertyName = nameof(IcdSupported), FilterPropertyValue = true)]
    public string IcdOperatingMode
    {
        get => _icdOperatingMode;
        set { _icdOperatingMode = value; OnPropertyChanged(nameof(IcdOperatingMode)); }
    }

    /// <summary>
    /// Gets whether the node is currently awake.
    /// </summary>
    [NodeValue(DisplayName = "ICD Awake",
        Description = "Indicates if the node is currently awake and reachable.",
        ReadOnly = true, FilterPropertyName = nameof(IcdSupported), FilterPropertyValue = true, Template = "Label")]
    public bool IcdAwake
    {
        get => _icdAwake;
        set { _icdAwake = value; OnPropertyChanged(nameof(IcdAwake)); }
    }

    /// <summary>
    /// Hidden value for the node's expected next check-in, in UTC.
    /// </summary>
    [NodeValue(Hidden = true)]
    public DateTime? IcdNextCheckinUtc
    {
        get => _icdNextCheckinUtc;
        set { _icdNextCheckinUtc = value; OnPropertyChanged(nameof(IcdNextCheckin)); OnPropertyChanged(nameof(IcdNextCheckinUtc)); }
    }

    /// <summary>
    /// Gets the node's expected next check-in time in local time.
    /// </summary>
    [NodeValue(DisplayName = "ICD Next Expected Check-In",
        Description = "The time of the next expected check-in from the node.",
        ReadOnly = true, FilterPropertyName = nameof(IcdSupported), FilterPropertyValue = true)]
    public DateTime? IcdNextCheckin => IcdNextCheckinUtc?.ToLocalTime();

    #endregion
    #endregion

    /// <summary>
    /// Override for the minute tick, updates the availability times for this node.
    /// </summary>
    public override void MinuteTick(DateTime time)
    {
        base.MinuteTick(time);

        // Expired codes are cleared even while the server is disconnected, so stale pairing codes
        // are not left shown.
        if (!string.IsNullOrEmpty(MultiAdminManualCode) && DateTime.UtcNow >= MultiAdminExpiresUtc)
        {
            MultiAdminManualCode = string.Empty;
            MultiAdminQrCode = string.Empty;
            ForcePropertyChange(nameof(MultiAdminActive));
        }

        // Availability minutes are counted only while the server is connected, so time spent
        // offline does not count as unavailability.
        if (MatterServer?.Connected != true)
        {
            return;
        }

        if (Available)
        {
            AvailableMinutes++;
        }
        else
        {
            UnavailableMinutes++;
        }

        // The minute setters already raise these properties; this forces them through the host as
        // well.
        ForcePropertyChange(nameof(AvailabilityPercent));
        ForcePropertyChange(nameof(AvailabilityTrackingDuration));
    }

    #region Node Functions


    /// <summary>
    /// Asks the driver to re-interview this node.
    /// </summary>
    [NodeFunction(DisplayName = "Reinterview Node", Description = "Re-read the device's full endpoint and cluster structure.")]
    public void InterviewNode()
    {
        MatterServer.InterviewNode(Id);
    }

    /// <summary>
    /// Pings the node to check connectivity via the driver.
    /// </summary>
    [NodeFunction(DisplayName = "Ping Node", Hidden = true)]
    public void PingNode()
    {
        MatterServer.PingNode(Id);
    }

    /// <summary>
    /// Removes this node / device from the fabric.
    /// </summary>
    [NodeFunction(DisplayName = "Remove Node From Fabric", Description = "Decommissions the device: removes it from this fabric and deletes it from BOS.")]
    public void RemoveNodeFromFabric()
    {
        MatterServer.RemoveNodeFromFabric(Id);
    }

    /// <summary>
    /// Asks the driver to check for a software update for this node.
    /// </summary>
    [NodeFunction(DisplayName = "Check Node Software Update", Description = "Ask the server whether a newer firmware version is published for this device.")]
    public void CheckNodeSoftwareUpdate()
    {
        MatterServer.CheckNodeSoftwareUpdate(Id);
    }

    /// <summary>
    /// Updates this node to the next available software version, if available.
    /// </summary>
    [NodeFunction(DisplayName = "Update Node Software", Description = "Start a firmware update to the available software version.")]
    public void UpdateNodeSoftware()
    {
        if (AvailableVersion <= 0)
        {
            MatterServer.LogDeviceMessage(MessageType.Success, "Matter Driver", $"Update is not available for node {MatterServer.DescribeNode(Id)}.");
            return;
        }

        MatterServer.UpdateNodeSoftwareVersion(Id, AvailableVersion);
    }

    /// <summary>
    /// Opens a commissioning window on the node via the driver with default settings.
    /// </summary>
    [NodeFunction(DisplayName = "Open Commissioning Window", Hidden = true)]
    public void OpenCommissioningWindow()
    {
        int discriminator = DiscriminatorGenerator.GenerateRandomDiscriminator();
        // MultiAdminTimeout sets the window length. A new random discriminator is used for each
        // window.
        MatterServer.OpenCommissioningWindow(Id, MultiAdminTimeout, 10000, 1, discriminator);
    }

    /// <summary>
    /// Adds an ACL entry on this node via the driver.
    /// </summary>
    [NodeFunction(DisplayName = "Set ACL Entry", Hidden = true)]
    public void AddAclEntry(ulong targetNodeId, ushort subjectEndpoint)
    {
        MatterServer.AddAclEntry(Id, targetNodeId, subjectEndpoint);
    }

    /// <summary>
    /// Sets a node binding from this node to a target node / endpoint via the driver.
    /// </summary>
    [NodeFunction(DisplayName = "Set Node Binding", Hidden = true)]
    public void SetNodeBinding(ushort endpoint, ulong targetNodeId, ushort targetEndpointId)
    {
        MatterServer.SetNodeBinding(Id, endpoint, targetNodeId, targetEndpointId);
    }

    /// <summary>
    /// Gets the IP addresses of this node via the driver.
    /// </summary>
    [NodeFunction(DisplayName = "Get Node IP Addresses", Description = "Refresh the IP Addresses list for this device.")]
    public void GetNodeIPAddresses()
    {
        MatterServer.GetNodeIPAddresses(Id, false, false);
    }

    /// <summary>
    /// Resets the availability tracking of the node, clearing accumulated minutes.
    /// </summary>
    [NodeFunction(DisplayName = "Reset Availability Tracking", Description = "Discard the collected availability statistics and start measuring the availability percentage again from now.")]
    public void ResetAvailabilityTracking()
    {
        AvailableMinutes = 0;
        UnavailableMinutes = 0;
        ForcePropertyChange(nameof(AvailabilityPercent));
        ForcePropertyChange(nameof(AvailabilityTrackingDuration));
    }

    /// <summary>
    /// Refreshes this node's ICD state from the server's cached data, without requiring a wake or interview.
    /// </summary>
    [NodeFunction(DisplayName = "Refresh ICD State", Description = "Refresh the ICD values from the server's cache, without waking the device.", FilterPropertyName = nameof(IcdSupported), FilterPropertyValue = true)]
    public void RefreshIcdState()
    {
        MatterServer.GetIcdState(Id);
    }

    /// <summary>
    /// Registers this controller for ICD check-ins, so the node is woken and can enter its LIT low-power mode.
    /// </summary>
    [NodeFunction(DisplayName = "Register ICD", Description = "Register for check-ins, so a long idle time device can enter its low-power LIT mode.", FilterPropertyName = nameof(IcdSupported), FilterPropertyValue = true)]
    public void RegisterIcd(bool allowMultiAdmin)
    {
        MatterServer.RegisterIcd(Id, allowMultiAdmin);
    }

    /// <summary>
    /// Unregisters this controller from ICD check-ins, letting the node drop back to SIT.
    /// </summary>
    [NodeFunction(DisplayName = "Unregister ICD", Description = "Stop check-ins from the node, dropping a long idle time device back to SIT mode.", FilterPropertyName = nameof(IcdSupported), FilterPropertyValue = true)]
    public void UnregisterIcd(bool force)
    {
        MatterServer.UnregisterIcd(Id, force);
    }

    /// <summary>
    /// Asks the driver to resync this node after a check-in timeout, can take up to the node's idle-mode timeout.
    /// </summary>
    [NodeFunction(DisplayName = "Resync ICD", Description = "Reconnect a node that stopped responding; can take up to its idle-mode timeout.", FilterPropertyName = nameof(IcdSupported), FilterPropertyValue = true)]
    public void ResyncIcd()
    {
        MatterServer.ResyncIcd(Id);
    }

    /// <summary>
    /// Reads an attribute from this node via the driver.
    /// </summary>
    [NodeFunction(DisplayName = "Read Attribute", Hidden = true)]
    public void ReadAttribute(string attributePath)
    {
        MatterServer.ReadAttribute(Id, attributePath);
    }

    /// <summary>
    /// Writes an attribute to this node via the driver.
    /// </summary>
    [NodeFunction(DisplayName = "Write Attribute", Hidden = true)]
    public void WriteAttribute(string attributePath, object value)
    {
        MatterServer.WriteAttribute(Id, attributePath, value);
    }
    #endregion
    #region Data setter methods

    /// <summary>
    /// Sets the basic information data for this node from attributes of the basic information cluster.
    /// </summary>
    /// <param name="basicInfoSnapshot">BasicInfo cluster snapshot.</param>
    public void SetNodeBasicInfo(ClusterDataSnapshot basicInfoSnapshot)
    {
        // Each missing basic-information attribute becomes an empty string, so the string
        // properties are never null.
        ProductName = basicInfoSnapshot.GetAttribute<string>(0x3, string.Empty);
        ProductLabel = basicInfoSnapshot.GetAttribute<string>(0xE, string.Empty);
        ProductUrl = basicInfoSnapshot.GetAttribute<string>(0xD, string.Empty);
        VendorName = basicInfoSnapshot.GetAttribute<string>(0x1, string.Empty);
        Location = basicInfoSnapshot.GetAttribute<string>(0x6, string.Empty);
        SoftwareVersionString = basicInfoSnapshot.GetAttribute<string>(0xA, string.Empty);
        HardwareVersionString = basicInfoSnapshot.GetAttribute<string>(8, string.Empty);
        SerialNumberString = basicInfoSnapshot.GetAttribute<string>(0xF, string.Empty);
        NodeLabel = basicInfoSnapshot.GetAttribute<string>(0x5, string.Empty);
        MatterVersion = FormatSpecificationVersion(basicInfoSnapshot.GetAttribute<uint>(0x15, 0));
    }

    /// <summary>
    /// Formats a Matter SpecificationVersion attribute value (0x0015). 0 means the device predates 1.3, where the attribute does not exist, so it is shown as "<=1.2".
    /// </summary>
    private static string FormatSpecificationVersion(uint specVersion)
    {
        // Zero is also the fallback the caller passes when the attribute is absent, so a missing
        // attribute and a zero value look the same here.
        if (specVersion == 0)
        {
            return "<=1.2";
        }

        // The version is packed one byte per part, with the lowest byte dropped. For example
        // 0x01040200 formats as "1.4.2".
        uint major = (specVersion >> 24) & 0xFF;
        uint minor = (specVersion >> 16) & 0xFF;
        uint patch = (specVersion >> 8) & 0xFF;

        return $"{major}.{minor}.{patch}";
    }

    /// <summary>
    /// Sets the available software version information for this node.
    /// </summary>
    /// <param name="softwareVersion">Available software version information from the driver.</param>
    public void SetAvailableSoftwareVersion(MatterNodeAvailableVersion softwareVersion)
    {
        // A null result stores -1, and UpdateAvailable treats any value of zero or less as "no
        // update". UpdateNodeSoftware refuses to start on those same values.
        AvailableVersion = softwareVersion?.SoftwareVersion ?? -1;
        AvailableSoftwareVersionString = softwareVersion?.SoftwareVersionString ?? string.Empty;
        AvailableSoftwareVersionTimeCheckedUtc = DateTime.UtcNow;

        // The AvailableVersion setter already raises UpdateAvailable; this forces the change
        // through the host as well.
        ForcePropertyChange(nameof(UpdateAvailable));
    }

    /// <summary>
    /// Updates the ip addresses associated with this matter node.
    /// </summary>
    /// <param name="ipAddresses">Updated IP addresses.</param>
    public void UpdateIpAddresses(string[] ipAddresses)
    {
        // The list is changed in place rather than replaced, so the setter does not run and a
        // change has to be forced. Any caller holding this list sees the new contents.
        IpAddresses.Clear();
        IpAddresses.AddRange(ipAddresses);
        ForcePropertyChange(nameof(IpAddresses));
    }

    /// <summary>
    /// Updates the multi admin manual and QR pairing codes for this matter node.
    /// </summary>
    /// <param name="manualCode">Manual pairing code.</param>
    /// <param name="qrCode">QR code for scanning by Matter apps.</param>
    public void UpdateMultiAdminCodes(string manualCode, string qrCode)
    {
        // MultiAdminActive needs both a non-empty manual code and a future expiry. Setting the
        // code first, with an old expiry still in place, briefly reports the window as inactive
        // until the next line.
        MultiAdminManualCode = manualCode;
        MultiAdminQrCode = qrCode;
        // The expiry time counts from when the codes arrive, not from when the window was
        // requested. A later change to MultiAdminTimeout does not move an expiry that is already
        // set.
        MultiAdminExpiresUtc = DateTime.UtcNow.AddSeconds(MultiAdminTimeout);
        ForcePropertyChange(nameof(MultiAdminActive));
    }

    /// <summary>
    /// Updates this node's ICD properties from raw ICD state data sent by the driver.
    /// </summary>
    public void UpdateIcdState(IcdStateData icdState)
    {
        IcdSupported = icdState.Supported;
        IcdLitSupported = icdState.LitSupported;
        IcdRegistered = icdState.Registered;
        // Missing ICD fields default to an empty mode and to not awake.
        IcdOperatingMode = icdState.OperatingMode ?? string.Empty;
        IcdAwake = icdState.Awake ?? false;
        // Only a positive value counts as a scheduled check-in; null, zero or negative clears the
        // field. The value is read as Unix milliseconds, so 1700000000000 becomes 2023-11-14
        // 22:13:20 UTC.
        IcdNextCheckinUtc = icdState.NextExpectedCheckin is > 0 ? DateTimeOffset.FromUnixTimeMilliseconds(icdState.NextExpectedCheckin.Value).UtcDateTime : null;
    }

    /// <summary>
    /// Method to retrieve the commissioning window codes for this node.
    /// </summary>
    /// <returns>String array containing the manual code at index 0 and the qr code at index 1.</returns>
    [NodeFunction(Hidden = true)]
    public string[] GetCommissioningWindowCodes()
    {
        // The manual code is at index 0 and the QR code at index 1. Both may be empty after
        // expiry.
        return [MultiAdminManualCode, MultiAdminQrCode];
    }

    /// <summary>
    /// Removes provided endpoints from BOS as they were removed from this node via the parts list attribute.
    /// </summary>
    /// <param name="bosEndpointsToRemove">IDs of endpoints to delete from BOS.</param>
    public void RemoveEndpointsFromBos(IEnumerable<ushort> bosEndpointsToRemove)
    {
        HashSet<ushort> endpointIdsToRemove = new(bosEndpointsToRemove);
        // Ids not found in the tree are ignored. Removing a bridged endpoint's host probably
        // removes its nested children too.
        foreach (MatterEndpoint endpoint in Endpoints.Where(x => endpointIdsToRemove.Contains(x.Id)))
        {
            endpoint.Host.Remove();
        }
    }

    /// <summary>
    /// Adds a newly discovered endpoint as a subnode, under its bridged parent endpoint if one lists it, and returns its host.
    /// </summary>
    /// <param name="endpoint">Endpoint to add.</param>
    /// <returns>Hosting node of the matter endpoint.</returns>
    public NodeHost AddEndpointToBos(MatterEndpoint endpoint)
    {
        // An endpoint goes under the first bridged endpoint whose parts list contains its id. If
        // no bridged endpoint lists it, it goes directly under this node. The parent bridge must
        // already be in the tree for the child to nest.
        BridgedDeviceMatterEndpoint? parentBridge = Endpoints.OfType<BridgedDeviceMatterEndpoint>()
            .FirstOrDefault(bridge => bridge.PartsList.Contains(endpoint.Id));
        // If a bridge lists the id, its Host is used; otherwise the endpoint is added under the
        // node's own host.
        NodeHost container = parentBridge?.Host ?? Host;

        return container.AddSubnode($"[{endpoint.Id}] {endpoint.EndpointName}", endpoint);
    }
    #endregion
    #region Node Ping Handling

    /// <summary>
    /// Continuously pings this node at the specified interval until canceled.
    /// </summary>
    private async Task StartPingingNodeAsync(CancellationToken token)
    {
        while (!token.IsCancellationRequested)
        {
            // The first ping is sent at once, before the first delay.
            PingNode();

            // Cancelling during the delay ends the loop. A cancel that comes between iterations is
            // caught by the while condition.
            try
            {
                //Delay
                await Task.Delay(TimeSpan.FromSeconds(PingIntervalInSeconds), token);
            }
            catch (TaskCanceledException)
            {
                //Task was canceled, exit the loop
                break;
            }
        }
    }

    /// <summary>
    /// Toggles node pings based on the provided boolean value.
    /// </summary>
    /// <param name="enablePings">True if node pings should be enabled, false otherwise.</param>
    public void ToggleNodePings(bool enablePings)
    {
        //Cancel current token and create a new one in case matter server was disconnected
        _cancellationToken?.Cancel();
        // Cancel is called before Dispose, so the old loop wakes from its delay and exits. Its
        // token is still read after the source is disposed, which only checks the flag already
        // set.
        _cancellationToken?.Dispose();
        _cancellationToken = null;

        // Calling with false only stops the loop. The method is safe to call when no loop is
        // running.
        if (!enablePings)
        {
            return;
        }

        // Each loop gets its own source, so at most one ping loop belongs to this node at any
        // time.
        _cancellationToken = new CancellationTokenSource();

        //Start the background task for continuous pings
        _ = StartPingingNodeAsync(_cancellationToken.Token);
    }
    #endregion
}
