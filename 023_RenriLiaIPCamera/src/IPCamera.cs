/*
 * Defines the camera node: its connection, ONVIF, snapshot and streaming settings, its read-only
 * status values, and PTZ functions exposed to the host. Every call to the camera goes through an
 * IPCameraDriver created in OnInit, so Driver and all forwarding functions rely on OnInit having
 * run. The driver calls back into SetMotion, EnableCamera and WriteDebug. Configuration works as
 * follows: Configure takes the port from the ONVIF address, the driver probes the camera and fills
 * JPEGSource, MPEGSourceStream and the capability flags, and EnableCamera then enables the node
 * and asks the host to restart it.
 */
using System.Runtime.Serialization;
using BOSCommon.Drivers.Common;
using BOSCommon.Drivers.Discovery;
using BOSCommon.Drivers.Helpers;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.Node.Settings;
using BOSCommon.Obsolete;
using BOSCommon.ValueTypes;
using RenriLia.IPCamera.Common;
using RenriLia.IPCamera.Driver;

namespace RenriLia.IPCamera;

[Serializable]
[NodeInfo(DisplayName = "IP Camera", 
    Icon = "Camera.svg",
    Info = "IP camera gateway.",
    Controls = "RenriLia.IPCamera.Controls.IPCamera, RenriLia.IPCamera",
    Parents = "DorroFen.Devices, DorroFen")]
public class IPCamera : NodeBaseDevice, IConvertSettings
{
    #region Public properties

    /// <summary>
    /// Stays null until OnInit creates the driver.
    /// </summary>
    public override IDriver Driver => mCameraDriver;
    /// <summary>
    /// Combines the snapshot URL template with the credentials and IP. The setters of those four
    /// inputs each raise a change for this property so bound views refresh.
    /// </summary>
    public string ConnectionString
    {
        get
        {
            return CredentialsIntoString.BuildString(JPEGSource, Username, Password, IP);
        }
    }

    [NodeSetting(DisplayName = "IP", Category = "Connection", Description = "Camera IP address on LAN.")]
    public string IP
    {
        get { return mIP; }
        set
        {
            mIP = value;
            OnPropertyChanged("ConnectionString");
            OnPropertyChanged(nameof(IP));
        }
    }
    [NodeSetting(DisplayName = "Username", Category = "Connection", Description = "Username for accessing the camera.")]
    public string Username
    {
        get { return mUsername; }
        set
        {
            mUsername = value;
            OnPropertyChanged("ConnectionString");
            OnPropertyChanged(nameof(Username));
        }
    }
    [NodeSetting(DisplayName = "Password", Category = "Connection", PasswordField = true, Description = "Password for accessing the camera.")]
    public string Password
    {
        get { return mPassword; }
        set
        {
            mPassword = value;
            OnPropertyChanged("ConnectionString");
            OnPropertyChanged(nameof(Password));
        }
    }
    [NodeSetting(DisplayName = "Use Digest Authentication", Category = "Connection", Description = "Use digest authentication")]
    public bool UseDigest
    {
        get { return mUseDigest; }
        set
        {
            mUseDigest = value;
            OnPropertyChanged(nameof(UseDigest));
        }
    }
    [NodeSetting(DisplayName = "Onvif Service Address", Category = "ONVIF")]
    public string OnvifServiceAddress
    {
        get { return mOnvifServiceAddress; }
        set
        {
            mOnvifServiceAddress = value;
            OnPropertyChanged(nameof(OnvifServiceAddress));
        }
    }
    [NodeSetting(DisplayName = "Port", Category = "ONVIF", Description = "Specify if special port is used")]
    public int Port
    {
        get { return mPort; }
        set
        {
            mPort = value;
            OnPropertyChanged(nameof(Port));
        }
    }
    [NodeSetting(DisplayName = "Supports ONVIF", Category = "ONVIF",  Description = "Indicates if camera supports ONVIF protocol.", ReadOnly = true)]
    public bool SupportsONVIF
    {
        get { return mSupportsONVIF; }
        set
        {
            mSupportsONVIF = value;
            OnPropertyChanged(nameof(SupportsONVIF));
        }
    }    
    [NodeSetting(DisplayName = "Configure", Category = "ONVIF",  Description = "Indicates if camera supports ONVIF protocol.", ReadOnly = true)]
    public CallFunction ConfigureONVIF
    {
        get { return mConfigureONVIF; }
        set
        {
            mConfigureONVIF = value;
            OnPropertyChanged(nameof(ConfigureONVIF));
        }
    }
    [NodeSetting(DisplayName = "ONVIF PTZ Support", Category = "ONVIF",  Description = "Indicates if camera supports PTZ.", ReadOnly = true)]
    public bool SupportsPTZ
    {
        get { return mSupportsPTZ; }
        set
        {
            mSupportsPTZ = value;
            OnPropertyChanged(nameof(SupportsPTZ));
        }
    }
    [NodeSetting(DisplayName = "ONVIF Events Support", Category = "ONVIF",  Description = "Indicates if camera supports PTZ.", ReadOnly = true)]
    public bool SupportsEvents
    {
        get { return mSupportsEvents; }
        set
        {
            mSupportsEvents = value;
            OnPropertyChanged(nameof(SupportsEvents));
        }
    }
    /// <summary>
    /// Values outside 1–100 are ignored rather than clamped. Setting 0 or 150 leaves the previous
    /// speed, which defaults to 50.
    /// </summary>
    [NodeSetting(DisplayName = "Moving Speed", Category = "ONVIF", Description = "Moving speed of PTZ. Must be between 1 and 100.", FilterPropertyName = nameof(SupportsPTZ), FilterPropertyValue = true)]
    public int MovingSpeedPTZ
    {
        get { return mPTZSpeed; }
        set
        {
            if(value is > 0 and <= 100)
            {
                mPTZSpeed = value;
                OnPropertyChanged(nameof(MovingSpeedPTZ));
            }
        }
    }
    [NodeSetting(DisplayName = "JPEG Source", Category = "Snapshot", Description = "URL address of the camera jpeg snapshot image. Parameters: '%u', '%p', '%ip'.")]
    public string JPEGSource
    {
        get { return mJPEGSource; }
        set
        {
            mJPEGSource = value;
            OnPropertyChanged("ConnectionString");
            OnPropertyChanged(nameof(JPEGSource));
        }
    }
    [NodeSetting(DisplayName = "JPEG Headers", Category = "Snapshot", Description = "Custom headers for request. One per line.")]
    public CMString Headers
    {
        get { return mHeaders; }
        set
        {
            mHeaders = value;
            OnPropertyChanged(nameof(Headers));
        }
    }
    /// <summary>
    /// Clamped to a minimum of 500 ms, so 200 is stored as 500, while 800 is stored unchanged.
    /// </summary>
    [NodeSetting(DisplayName = "Refresh Time", Category = "Snapshot", Description = "Refresh time (ms).")]
    public int RefreshTime
    {
        get { return mRefreshTime; }
        set
        {
            mRefreshTime = value >= 500 ? value : 500;
            OnPropertyChanged(nameof(RefreshTime));
        }
    }
    /// <summary>
    /// Legacy field kept for old saved settings. OnInit moves its value into MPEGSourceStream.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public string MJPEGSourceStream
    {
        get { return mMJPEGSourceStream; }
        set
        {
            mMJPEGSourceStream = value;
            OnPropertyChanged(nameof(MJPEGSourceStream));
        }
    }
    [NodeSetting(DisplayName = "MPEG Source", Category = "Streaming", Description = "URL address of the camera MPEG stream. Parameters: '%u', '%p', '%ip'.", Hidden = true)]
    public string MPEGSourceStream
    {
        get { return mMPEGSourceStream; }
        set
        {
            mMPEGSourceStream = value;
            OnPropertyChanged(nameof(MPEGSourceStream));
        }
    }
    /// <summary>
    /// Accepts only values above 0 and up to 25. For example, 30 or 0 is ignored and 5 stays.
    /// </summary>
    [NodeSetting(DisplayName = "FPS", Category = "Streaming", Description = "Frames per seconds.", Hidden = true)]
    public double MPEGStreamingFPS
    {
        get { return mMPEGStreamingFPS; }
        set
        {
            if(value is <= 25 and > 0)
            {
                mMPEGStreamingFPS = value;
                OnPropertyChanged(nameof(MPEGStreamingFPS));
            }
            
        }
    }
    [NodeValue(DisplayName = "Online", Description = "Current connection state of the camera.", Hidden = true,
        Template = "Label", ReadOnly = true)]
    public bool Online
    {
        get { return isOnline; }
        set
        {
            isOnline = value;
            OnPropertyChanged(nameof(Online));
        }
    }
    [NodeValue(DisplayName = "Streaming", Description = "Current connection state of the camera.",
        Template = "Label", ReadOnly = true, Hidden = true)]
    public bool Streaming
    {
        get { return isStreaming; }
        set
        {
            isStreaming = value;
            OnPropertyChanged(nameof(Streaming));
        }
    }
    [NodeValue(DisplayName = "Motion", Description = "Indicates if there is a motion detected.",
        Template = "Movement", ReadOnly = true)]
    public bool Motion
    {
        get { return mMotion; }
        set
        {
            mMotion = value;
            OnPropertyChanged(nameof(Motion));
        }
    }

    #endregion

    #region Private properties

    private IPCameraDriver mCameraDriver;
    private string mIP;
    private string mUsername;
    private string mPassword;
    private bool mUseDigest;
    private string mOnvifServiceAddress;
    private int mPort;
    private bool mSupportsONVIF;
    private bool mSupportsPTZ;
    private bool mSupportsEvents;
    private string mJPEGSource;
    private CMString mHeaders;
    private string mMJPEGSourceStream;
    private string mMPEGSourceStream;
    private bool isOnline;
    private bool isStreaming;
    private bool mMotion;
    private int mPTZSpeed = 50;
    private int mRefreshTime = 2000;
    private double mMPEGStreamingFPS = 5;
    /// <summary>
    /// Button-style setting whose label and target name select the Configure node function.
    /// </summary>
    private CallFunction mConfigureONVIF = new CallFunction("Configure->", "Configure", "", null);
    #endregion

    #region Public functions - for others

    /// <summary>
    /// Returns null while disabled. Otherwise it returns the driver's preset list.
    /// </summary>
    [NodeFunction(Hidden = true)]
    public List<Preset> GetPresets()
    {
        if(!Enabled)
            return null;

        return mCameraDriver.PTZGetPresets();
    }

    [NodeFunction(Category = "PTZ",
                  DisplayName = "Go To Preset",
                   Description = "Go to preset location.", FilterPropertyName = nameof(SupportsPTZ), FilterPropertyValue = true)]
    public void GoToPreset(string token)
    {
        if(!Enabled)
            return;

        if(!string.IsNullOrEmpty(token))
            mCameraDriver.PTZGoToPreset(token);
    }
    [NodeFunction(Category = "PTZ", DisplayName = "Move Left", FilterPropertyName = nameof(SupportsPTZ),
        FilterPropertyValue = true,
        Description = "Continuously rotate camera for 20 seconds by X angle or until the stop is called.")]
    public void MoveLeft()
    {
        if(Enabled)
            mCameraDriver.PTZMoveLeft();
    }
    [NodeFunction(Category = "PTZ", DisplayName = "Move Right", FilterPropertyName = nameof(SupportsPTZ),
        FilterPropertyValue = true,
        Description = "Continuously rotate camera for 20 seconds by X angle or until the stop is called.")]
    public void MoveRight()
    {
        if(Enabled)
            mCameraDriver.PTZMoveRight();
    }
    [NodeFunction(Category = "PTZ", DisplayName = "Move Up", FilterPropertyName = nameof(SupportsPTZ),
        FilterPropertyValue = true,
        Description = "Continuously rotate camera for 20 seconds by Y angle or until the stop is called.")]
    public void MoveUp()
    {
        if(Enabled)
            mCameraDriver.PTZMoveUp();
    }
    [NodeFunction(Category = "PTZ", DisplayName = "Move Down", FilterPropertyName = nameof(SupportsPTZ),
        FilterPropertyValue = true,
        Description = "Continuously rotate camera for 20 seconds by Y angle or until the stop is called.")]
    public void MoveDown()
    {
        if(Enabled)
            mCameraDriver.PTZMoveDown();
    }
    [NodeFunction(Category = "PTZ", DisplayName = "Zoom In", FilterPropertyName = nameof(SupportsPTZ),
        FilterPropertyValue = true,
        Description = "Continuously zoom in for 20 seconds or until the stop is called.")]
    public void ZoomIn()
    {
        if(Enabled)
            mCameraDriver.PTZZoomIn();
    }
    [NodeFunction(Category = "PTZ", DisplayName = "Zoom Out", FilterPropertyName = nameof(SupportsPTZ),
        FilterPropertyValue = true,
        Description = "Continuously zoom out for 20 seconds or until the stop is called.")]
    public void ZoomOut()
    {
        if(Enabled)
            mCameraDriver.PTZZoomOut();
    }
    [NodeFunction(Category = "PTZ", DisplayName = "Stop Moving", FilterPropertyName = nameof(SupportsPTZ),
        FilterPropertyValue = true,
        Description = "Stop the continuous move.")]
    public void StopMoving()
    {
        if(Enabled)
            mCameraDriver.PTZStopMoving();
    }
    /// <summary>
    /// The cast through object throws InvalidCastException if the discovery data is not
    /// CameraDiscoveryData. Setting IP and OnvifServiceAddress through the properties raises their
    /// change notifications.
    /// </summary>
    [NodeFunction(Hidden = true)]
    public override void DiscoveryComplete(DiscoveryData data)
    {
        CameraDiscoveryData cameraData = (CameraDiscoveryData)(object)data;
        IP = cameraData.Address;
        OnvifServiceAddress = cameraData.ONVIFAddress;
    }
    [NodeFunction(Hidden = true)]
    public void Configure()
    {
        Uri address = new Uri(OnvifServiceAddress);
        Port = address.Port;
        mCameraDriver.Configure();
    }
    /// <summary>
    /// Never returns null; when disabled it returns an empty array.
    /// </summary>
    [NodeFunction(Hidden = true)]
    public byte[] GetSnapshot()
    {
        if (!Enabled)
            return [];

        var snap = mCameraDriver.GetSnapshot();
        // When the cache is empty, a refresh is started without being awaited and an empty array
        // is returned now. A later call can pick up the new image.
        if (snap == null || snap.Length == 0)
            _ = mCameraDriver.RefreshSnapshotAsync();

        return snap ?? [];
    }

    #endregion

    public IPCamera()
        : base()
    {

    }

    public IPCamera(SerializationInfo info, StreamingContext ctxt)
        : base(info, ctxt)
    {

    }

    #region Protected functions - mono

    #region BOSLifecycle

    /// <summary>
    /// Sets defaults for a newly created node, including default credentials. mPTZSpeed is written
    /// directly without a change notification, while the other defaults go through their setters.
    /// </summary>
    protected override void OnCreate()
    {
        base.OnCreate();

        mPTZSpeed = 50;
        Headers = new CMString();
        Username = "admin";
        Password = "admin";
        Port = 80;
        RefreshTime = 2000;
        MPEGStreamingFPS = 5;
    }
    protected override void OnInit()
    {
        base.OnInit();
        mCameraDriver = new IPCameraDriver(this);
        InitDiscovery(new IPCameraDiscovery());
        // One-time migration: after the old value is copied, clearing MJPEGSourceStream keeps
        // later inits from overwriting MPEGSourceStream again.
        if(!string.IsNullOrEmpty(MJPEGSourceStream))
        {
            MPEGSourceStream = MJPEGSourceStream;
            MJPEGSourceStream = "";
        }
    }

    #endregion

    #endregion

    #region Public functions - local

    /// <summary>
    /// Called by the driver once ONVIF configuration succeeds. The restart lets the node reconnect
    /// with the newly written sources.
    /// </summary>
    public void EnableCamera()
    {
        Enabled = true;
        Host.BeginRestart();
    }
    /// <summary>
    /// Skips identical values so repeated motion events don't raise redundant Motion change
    /// notifications.
    /// </summary>
    public void SetMotion(bool isMotion)
    {
        if(Motion == isMotion)
            return;

        Motion =  isMotion;
    }

    /// <summary>
    /// Saved settings lists that lack an Enabled entry get one set to true, so such nodes load as
    /// enabled. Lists that already contain it are returned unchanged.
    /// </summary>
    public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
    {
        if(input.FirstOrDefault(x => x.Name == "Enabled") == null)
            input.Add(new NodeSettingData("Enabled", true));

        return input;
    }

    #endregion
}
