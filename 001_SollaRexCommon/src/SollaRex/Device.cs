/*
 * Models one Google smart home device as a node: it holds one object per trait, and only traits
 * whose IsSet returns true take part in describing, reporting or controlling the device.
 * GetAttributes builds the device description and GetStates collects trait states. Execute passes
 * commands to the traits and then attaches fresh states. Setting DeviceOnline restarts a one-shot
 * 500 ms timer, and when that timer fires a state report is queued on the parent Devices node.
 * OnCreate must run before anything reads the traits, and OnInit must run before the timer or the
 * parent is used. ConvertSettings migrates stored DeviceType and DeviceType2 settings into
 * DeviceType3.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BOSCloud.Data;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Obsolete;
using SollaRex.Common;
using SollaRex.Common.Data;
using SollaRex.Common.Enums;
using SollaRex.Common.Traits;
using Newtonsoft.Json.Linq;
using Timer = System.Timers.Timer;

namespace SollaRex;

/// <summary>
/// Each trait is configured through a setting property that only stores the trait and raises a
/// change notification; the behaviour lives in the trait objects, and this class routes requests to
/// them.
/// </summary>
[Serializable]
[NodeInfo(
    DisplayName = nameof(Device),
    SystemNode = false,
    Parents = "SollaRex.Devices, SollaRex; SollaRex.DevicesFolder, SollaRex",
    Icon = "Endpoint.svg",
    Info = "Google smart home device node."
)]
public class Device : NodeBase, IConvertSettings
{
    /// <summary>
    /// Parent Devices node, resolved in OnInit; it receives queued state reports and event
    /// notifications.
    /// </summary>
    private Devices mParent;
    /// <summary>
    /// One-shot debounce timer created in OnInit and disposed and cleared in OnStopAsync.
    /// </summary>
    private Timer mReportStateDelayTimer;

    private string name;
    private string displayName;
    private DeviceTypes deviceType;
    /// <summary>
    /// One field per trait; OnCreate fills each one, and GetActiveTraits reads them all without a
    /// null check.
    /// </summary>
    private ArmDisarmTrait mArmDisarmTrait;
    private BrightnessTrait mBrightnessTrait;
    private ChannelTrait mChannelTrait;
    private ColorSettingTrait mColorSettingTrait;
    private CookTrait mCookTrait;
    private DockTrait mDockTrait;
    private EnergyStorageTrait mEnergyStorageTrait;
    private FanSpeedTrait mFanSpeedTrait;
    private FillTrait mFillTrait;
    private HumiditySettingTrait mHumiditySettingTrait;
    private InputSelectorTrait mInputSelectorTrait;
    private LocatorTrait mLocatorTrait;
    private LockUnlockTrait mLockUnlockTrait;
    private ModesTrait mModesTrait;
    private ObjectDetectionTrait mObjectDetectionTrait;
    private OnOffTrait mOnOffTrait;
    private OpenCloseTrait mOpenCloseTrait;
    private RebootTrait mRebootTrait;
    private RotationTrait mRotationTrait;
    private RunCycleTrait mRunCycleTrait;
    private SceneTrait mSceneTrait;
    private SensorStateTrait mSensorStateTrait;
    private StartStopTrait mStartStopTrait;
    private TemperatureControlTrait mTemperatureControl;
    private TemperatureSettingTrait mTemperatureSettingTrait;
    private TimerTrait mTimerTrait;
    private TogglesTrait mTogglesTrait;
    private TransportControlTrait mTransportControlTrait;
    private VolumeTrait mVolumeTrait;

    /// <summary>
    ///     Initializes a new instance of the <see cref="Device" /> class.
    /// </summary>
    public Device()
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="Device" /> class.
    /// </summary>
    /// <param name="info">The info.</param>
    /// <param name="ctxt">The CTXT.</param>
    public Device(SerializationInfo info, StreamingContext ctxt)
        : base(info, ctxt)
    {
    }

    /// <summary>
    /// Default setup for a newly created node: online, of type Light, with every trait object
    /// created.
    /// </summary>
    protected override void OnCreate()
    {
        base.OnCreate();
        // Assigns the field rather than the property, so no change notification is raised and the
        // report-state timer is not touched here.
        mDeviceOnline = true;
        // A new device starts as a Light until the Device Type setting is changed.
        DeviceType3 = DeviceTypes.Light;
        // Every trait gets an instance even if it is never configured, because GetActiveTraits
        // calls IsSet on each one and keeps only the traits that report being set.
        BrightnessTrait = new BrightnessTrait();
        ColorSettingTrait = new ColorSettingTrait();
        DockTrait = new DockTrait();
        EnergyStorageTrait = new EnergyStorageTrait();
        FanSpeedTrait = new FanSpeedTrait();
        OnOffTrait = new OnOffTrait();
        RunCycleTrait = new RunCycleTrait();
        SceneTrait = new SceneTrait();
        StartStopTrait = new StartStopTrait();
        TemperatureControl = new TemperatureControlTrait();
        TemperatureSettingTrait = new TemperatureSettingTrait();
        ArmDisarmTrait = new ArmDisarmTrait();
        HumiditySettingTrait = new HumiditySettingTrait();
        FillTrait = new FillTrait();
        LocatorTrait = new LocatorTrait();
        LockUnlockTrait = new LockUnlockTrait();
        OpenCloseTrait = new OpenCloseTrait();
        RebootTrait = new RebootTrait();
        RotationTrait = new RotationTrait();
        ModesTrait = new ModesTrait();
        TimerTrait = new TimerTrait();
        TogglesTrait = new TogglesTrait();
        ChannelTrait = new ChannelTrait();
        CookTrait = new CookTrait();
        InputSelectorTrait = new InputSelectorTrait();
        ObjectDetectionTrait = new ObjectDetectionTrait();
        VolumeTrait = new VolumeTrait();
        TransportControlTrait = new TransportControlTrait();
        SensorStateTrait = new SensorStateTrait();
    }

    #region Settings

    /// <summary>
    /// Read-only in the settings UI; OnInit and Rename fill it from GetName, and GetAttributes
    /// sends it as the device name.
    /// </summary>
    [NodeSetting(DisplayName = "Name", ReadOnly = true)]
    public string Name
    {
        get => name;
        set
        {
            name = value;
            OnPropertyChanged(nameof(Name));
        }
    }

    /// <summary>
    /// When non-empty, it replaces the host name in Name, but only at the next OnInit or Rename,
    /// because this setter does not recompute Name.
    /// </summary>
    [NodeSetting(DisplayName = "Display Name")]
    public string DisplayName
    {
        get => displayName;
        set
        {
            displayName = value;
            OnPropertyChanged(nameof(DisplayName));
        }
    }

    /// <summary>
    /// The suffix matches the setting name that ConvertSettings produces, so older DeviceType and
    /// DeviceType2 entries end up under this property; GetAttributes passes the value to
    /// GoogleDevice.
    /// </summary>
    [NodeSetting(DisplayName = "Device Type")]
    public DeviceTypes DeviceType3
    {
        get => deviceType;
        set
        {
            deviceType = value;
            OnPropertyChanged(nameof(DeviceType3));
        }
    }

    /// <summary>
    /// Like every trait property below, replacing the trait only raises a property change; it does
    /// not start the report-state timer.
    /// </summary>
    [NodeSetting(DisplayName = "Arm/Disarm Trait", Category = "Traits",
        Description = "This trait supports arming and disarming as used in, for example, security systems.")]
    public ArmDisarmTrait ArmDisarmTrait
    {
        get => mArmDisarmTrait;
        set
        {
            mArmDisarmTrait = value;
            OnPropertyChanged(nameof(ArmDisarmTrait));
        }
    }

    [NodeSetting(DisplayName = "Brightness Trait", Category = "Traits",
        Description = "This trait controls the brightness of a device.")]
    public BrightnessTrait BrightnessTrait
    {
        get => mBrightnessTrait;
        set
        {
            mBrightnessTrait = value;
            OnPropertyChanged(nameof(BrightnessTrait));
        }
    }

    [NodeSetting(DisplayName = "Channel Trait", Category = "Traits",
        Description = "This trait belongs to devices that support TV channels on a media device.")]
    public ChannelTrait ChannelTrait
    {
        get => mChannelTrait;
        set
        {
            mChannelTrait = value;
            OnPropertyChanged(nameof(ChannelTrait));
        }
    }

    [NodeSetting(DisplayName = "ColorSetting Trait", Category = "Traits",
        Description =
            "This trait applies to devices, such as smart lights, that can change color or color temperature.")]
    public ColorSettingTrait ColorSettingTrait
    {
        get => mColorSettingTrait;
        set
        {
            mColorSettingTrait = value;
            OnPropertyChanged(nameof(ColorSettingTrait));
        }
    }

    [NodeSetting(DisplayName = "Cook Trait", Category = "Traits",
        Description = "This trait belongs to devices that can cook food according to supported cooking modes.")]
    public CookTrait CookTrait
    {
        get => mCookTrait;
        set
        {
            mCookTrait = value;
            OnPropertyChanged(nameof(CookTrait));
        }
    }

    [NodeSetting(DisplayName = "Dock Trait", Category = "Traits",
        Description = "This trait is designed for self-mobile devices that can be commanded to return for charging.")]
    public DockTrait DockTrait
    {
        get => mDockTrait;
        set
        {
            mDockTrait = value;
            OnPropertyChanged(nameof(DockTrait));
        }
    }

    [NodeSetting(DisplayName = "Energy Storage Trait", Category = "Traits",
        Description =
            "This trait belongs to devices that can store energy in a battery and potentially recharge, or devices that can charge another device.")]
    public EnergyStorageTrait EnergyStorageTrait
    {
        get => mEnergyStorageTrait;
        set
        {
            mEnergyStorageTrait = value;
            OnPropertyChanged(nameof(EnergyStorageTrait));
        }
    }

    [NodeSetting(DisplayName = "FanSpeed Trait", Category = "Traits",
        Description = "This trait belongs to devices that support setting the speed of a fan.")]
    public FanSpeedTrait FanSpeedTrait
    {
        get => mFanSpeedTrait;
        set
        {
            mFanSpeedTrait = value;
            OnPropertyChanged(nameof(FanSpeedTrait));
        }
    }

    [NodeSetting(DisplayName = "Fill Trait", Category = "Traits",
        Description =
            "This trait applies to devices that support being filled, such as a bathtub. A device supporting this trait may support filling to various levels.")]
    public FillTrait FillTrait
    {
        get => mFillTrait;
        set
        {
            mFillTrait = value;
            OnPropertyChanged(nameof(FillTrait));
        }
    }

    [NodeSetting(DisplayName = "Humidity Setting Trait", Category = "Traits",
        Description =
            "This trait belongs to devices that support humidity settings such as humidifiers and dehumidifiers.")]
    public HumiditySettingTrait HumiditySettingTrait
    {
        get => mHumiditySettingTrait;
        set
        {
            mHumiditySettingTrait = value;
            OnPropertyChanged(nameof(HumiditySettingTrait));
        }
    }

    [NodeSetting(DisplayName = "InputSelector Trait", Category = "Traits",
        Description = "This trait is used for devices which are able to switch inputs.")]
    public InputSelectorTrait InputSelectorTrait
    {
        get => mInputSelectorTrait;
        set
        {
            mInputSelectorTrait = value;
            OnPropertyChanged(nameof(InputSelectorTrait));
        }
    }

    [NodeSetting(DisplayName = "Locator Trait", Category = "Traits",
        Description =
            "This trait is used for devices that can be \"found\". This includes phones, robots (including vacuums and mowers), drones, and tag-specific products that attach to other devices.")]
    public LocatorTrait LocatorTrait
    {
        get => mLocatorTrait;
        set
        {
            mLocatorTrait = value;
            OnPropertyChanged(nameof(LocatorTrait));
        }
    }

    [NodeSetting(DisplayName = "Lock/Unlock Trait", Category = "Traits",
        Description =
            "This trait belongs to any devices that support locking and unlocking, and/or reporting a locked state.")]
    public LockUnlockTrait LockUnlockTrait
    {
        get => mLockUnlockTrait;
        set
        {
            mLockUnlockTrait = value;
            OnPropertyChanged(nameof(LockUnlockTrait));
        }
    }

    [NodeSetting(DisplayName = "Modes Trait", Category = "Traits",
        Description = "This trait covers all available modes and mode-specific settings for a device.")]
    public ModesTrait ModesTrait
    {
        get => mModesTrait;
        set
        {
            mModesTrait = value;
            OnPropertyChanged(nameof(ModesTrait));
        }
    }

    [NodeSetting(DisplayName = "ObjectDetection Trait", Category = "Traits",
        Description =
            "This trait belongs to devices that can detect objects and send a notification to the user.")]
    public ObjectDetectionTrait ObjectDetectionTrait
    {
        get => mObjectDetectionTrait;
        set
        {
            mObjectDetectionTrait = value;
            OnPropertyChanged(nameof(ObjectDetectionTrait));
        }
    }

    [NodeSetting(DisplayName = "OnOff Trait", Category = "Traits",
        Description =
            "The basic on and off functionality for any device that has binary on and off, including plugs and switches as well as many future devices.")]
    public OnOffTrait OnOffTrait
    {
        get => mOnOffTrait;
        set
        {
            mOnOffTrait = value;
            OnPropertyChanged(nameof(OnOffTrait));
        }
    }

    [NodeSetting(DisplayName = "Open/Close Trait", Category = "Traits",
        Description = "This trait belongs to devices that support opening and closing.")]
    public OpenCloseTrait OpenCloseTrait
    {
        get => mOpenCloseTrait;
        set
        {
            mOpenCloseTrait = value;
            OnPropertyChanged(nameof(OpenCloseTrait));
        }
    }

    [NodeSetting(DisplayName = "Reboot Trait", Category = "Traits",
        Description =
            "This trait belongs to devices that support rebooting, such as routers. The device needs to support rebooting as a single action.")]
    public RebootTrait RebootTrait
    {
        get => mRebootTrait;
        set
        {
            mRebootTrait = value;
            OnPropertyChanged(nameof(RebootTrait));
        }
    }

    [NodeSetting(DisplayName = "Rotation Trait", Category = "Traits",
        Description = "This trait belongs to devices that support rotation, such as blinds with rotatable slats.")]
    public RotationTrait RotationTrait
    {
        get => mRotationTrait;
        set
        {
            mRotationTrait = value;
            OnPropertyChanged(nameof(RotationTrait));
        }
    }

    [NodeSetting(DisplayName = "RunCycle Trait", Category = "Traits",
        Description =
            "This trait represents any device that has an ongoing duration for its operation which can be queried.")]
    public RunCycleTrait RunCycleTrait
    {
        get => mRunCycleTrait;
        set
        {
            mRunCycleTrait = value;
            OnPropertyChanged(nameof(RunCycleTrait));
        }
    }

    [NodeSetting(DisplayName = "Scene Trait", Category = "Traits",
        Description = "Scenes are implemented as virtual devices and activated by name.")]
    public SceneTrait SceneTrait
    {
        get => mSceneTrait;
        set
        {
            mSceneTrait = value;
            OnPropertyChanged(nameof(SceneTrait));
        }
    }

    [NodeSetting(DisplayName = "Sensor State Trait", Category = "Traits",
        Description = "This trait covers both quantitative measurement and qualitative state.")]
    public SensorStateTrait SensorStateTrait
    {
        get => mSensorStateTrait;
        set
        {
            mSensorStateTrait = value;
            OnPropertyChanged(nameof(SensorStateTrait));
        }
    }

    [NodeSetting(DisplayName = "StartStop Trait", Category = "Traits",
        Description =
            "This trait is for starting and stopping the device. Starting and stopping a device serves a similar function to turning it on and off.")]
    public StartStopTrait StartStopTrait
    {
        get => mStartStopTrait;
        set
        {
            mStartStopTrait = value;
            OnPropertyChanged(nameof(StartStopTrait));
        }
    }

    /// <summary>
    /// Unlike the other trait properties, the name has no Trait suffix; nameof keeps the change
    /// notification in step with it.
    /// </summary>
    [NodeSetting(DisplayName = "TemperatureControl Trait", Category = "Traits",
        Description =
            "Trait for devices (other than thermostats) that support controlling temperature, either within or around the device.")]
    public TemperatureControlTrait TemperatureControl
    {
        get => mTemperatureControl;
        set
        {
            mTemperatureControl = value;
            OnPropertyChanged(nameof(TemperatureControl));
        }
    }

    [NodeSetting(DisplayName = "TemperatureSetting Trait", Category = "Traits",
        Description = "This trait covers handling both temperature point and modes.")]
    public TemperatureSettingTrait TemperatureSettingTrait
    {
        get => mTemperatureSettingTrait;
        set
        {
            mTemperatureSettingTrait = value;
            OnPropertyChanged(nameof(TemperatureSettingTrait));
        }
    }

    [NodeSetting(DisplayName = "Timer Trait", Category = "Traits",
        Description = "The Timer trait represents a timer on a device.")]
    public TimerTrait TimerTrait
    {
        get => mTimerTrait;
        set
        {
            mTimerTrait = value;
            OnPropertyChanged(nameof(TimerTrait));
        }
    }

    [NodeSetting(DisplayName = "Toggles Trait", Category = "Traits",
        Description =
            "This trait belongs to any devices with settings that can only exist in one of two states. In other words, this trait covers all available custom binary settings on a device.")]
    public TogglesTrait TogglesTrait
    {
        get => mTogglesTrait;
        set
        {
            mTogglesTrait = value;
            OnPropertyChanged(nameof(TogglesTrait));
        }
    }

    [NodeSetting(DisplayName = "Transport Control Trait", Category = "Traits",
        Description =
            "This trait is used for devices which are able to control media playback (for example, resuming music while it is paused).")]
    public TransportControlTrait TransportControlTrait
    {
        get => mTransportControlTrait;
        set
        {
            mTransportControlTrait = value;
            OnPropertyChanged(nameof(TransportControlTrait));
        }
    }

    [NodeSetting(DisplayName = "Volume Trait", Category = "Traits",
        Description =
            "This trait belongs to devices which are able to change volume (for example, setting the volume to a certain level, mute, or unmute).")]
    public VolumeTrait VolumeTrait
    {
        get => mVolumeTrait;
        set
        {
            mVolumeTrait = value;
            OnPropertyChanged(nameof(VolumeTrait));
        }
    }

    #endregion

    #region Values

    /// <summary>
    /// Starts true through OnCreate; while false, GetStates and Execute skip every trait.
    /// </summary>
    private bool mDeviceOnline;

    /// <summary>
    /// Exposed as a node value rather than a setting, so it is runtime state that other code can
    /// flip.
    /// </summary>
    [NodeValue(DisplayName = "Online")]
    public bool DeviceOnline
    {
        get => mDeviceOnline;
        set
        {
            // Writing the current value returns early, so repeated identical writes neither notify
            // nor restart the report timer.
            if (mDeviceOnline == value)
                return;

            mDeviceOnline = value;
            OnPropertyChanged(nameof(DeviceOnline));

            // Restarts the debounce so a state report reflecting the new online flag is queued
            // about 500 ms after the last change.
            OnValueChanged();
        }
    }

    #endregion

    #region Generic

    /// <summary>
    /// After the base rename updates the host, Name is recomputed so a device without a display
    /// name follows the new host name.
    /// </summary>
    public override void Rename()
    {
        base.Rename();
        Name = GetName();
    }

    /// <summary>
    /// Order matters: Name is set first, then the parent is resolved and the timer built, so
    /// OnValueChanged and OnReportStateDelay find both in place afterwards.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();
        Name = GetName();

        // Looks up the host's parent object of type Devices; OnReportStateDelay uses it through ?.
        // and skips the report when it is null.
        mParent = (Devices)Host.GetParentObject(typeof(Devices));

        // With AutoReset false the timer fires once per Start, so OnValueChanged's Stop and Start
        // give a trailing debounce: changes at 0, 200 and 400 ms produce a single report at about
        // 900 ms.
        mReportStateDelayTimer = new Timer(500) { AutoReset = false };
        // System.Timers.Timer raises Elapsed on a thread-pool thread, so OnReportStateDelay does
        // not run on the caller's thread.
        mReportStateDelayTimer.Elapsed += OnReportStateDelay;
    }

    /// <summary>
    /// Tears down the debounce timer after the base stop; the null check makes a second call a
    /// no-op.
    /// </summary>
    protected override async Task OnStopAsync()
    {
        await base.OnStopAsync();

        if (mReportStateDelayTimer is not null)
        {
            // The handler is detached before the timer is stopped, so an Elapsed raised late no
            // longer reaches OnReportStateDelay.
            mReportStateDelayTimer.Elapsed -= OnReportStateDelay;
            mReportStateDelayTimer.Stop();
            mReportStateDelayTimer.Dispose();
            // Clearing the field marks the timer as disposed for the null check above.
            mReportStateDelayTimer = null;
        }
    }

    /// <summary>
    /// Builds the device description for the given group. It returns null when no trait is active,
    /// so a device with no configured trait has no description at all.
    /// </summary>
    public GoogleDevice GetAttributes(string groupName)
    {
        var data = GetActiveTraits();
        if (data.Count < 1)
            return null;

        // Gets the license from the main node by function name and casts it to License2; its
        // AccessID goes into the device record.
        var license = (License2)Host.MainNode.CallFunction("GetLicense", null);
        // The host Guid string is the device id, the same id that GetStates and Execute put in
        // their results, so the three stay linked.
        var device = new GoogleDevice(
            Host.Guid.ToString(),
            DeviceType3,
            Name,
            license.AccessID,
            groupName
        );

        // Starts with an empty JObject that each active trait adds its attributes to, in the order
        // GetActiveTraits returns them.
        device.Attributes = new JObject();
        foreach (var trait in data)
            trait.GetAttributes(device);
        // If no trait added anything, Attributes is set to null so the device carries no empty
        // attribute object.
        if (device.Attributes.Count <= 0)
            device.Attributes = null;

        return device;
    }

    /// <summary>
    /// Collects this device's current states. isStateReport is true for the timer-driven report and
    /// false for command and query replies, and it only changes the output while the device is
    /// offline.
    /// </summary>
    public DeviceInfo GetStates(bool isStateReport)
    {
        var states = new DeviceInfo(Host.Guid.ToString());
        // Offline short-circuit: no trait is asked for states.
        if (!DeviceOnline)
        {
            if (isStateReport)
                states.State.Add("online", DeviceOnline);
            else
            {
                // A reply instead reports the offline error code and an ERROR status, with no
                // online key.
                states.State.Add("errorCode", "deviceOffline");
                states.State.Add("status", ExecuteStateEnum.ERROR.ToString());
            }

            return states;
        }

        var data = GetActiveTraits();
        // Each active trait writes its own keys into the shared State collection.
        foreach (var item in data)
            item.GetStates(states.State);
        // The online flag goes in last, after every trait state; on this path it is always true.
        states.State.Add("online", DeviceOnline);

        return states;
    }

    /// <summary>
    /// Runs every command against every active trait and folds the results into one response for
    /// this device.
    /// </summary>
    public ResponseExecuteCommand Execute(List<RequestExecution> commands)
    {
        var response = new ResponseExecuteCommand();
        response.Ids.Add(Host.Guid.ToString());
        // Status starts as ERROR, so if no trait handles any command, the response stays ERROR and
        // carries no states.
        response.Status = ExecuteStateEnum.ERROR.ToString();
        if (!DeviceOnline)
        {
            // Offline devices reject the whole batch with this error code, and no trait sees the
            // commands.
            response.ErrorCode = "deviceOffline";
            return response;
        }

        var data = GetActiveTraits();
        // Nested loop: each command is offered to each trait in GetActiveTraits order.
        foreach (var command in commands)
        foreach (var trait in data)
        {
            // A trait returns WrongTrait for a command it does not handle; any other result
            // overwrites Status, so the result of the last matching trait for the last handled
            // command wins, even when an earlier command succeeded.
            var result = trait.ExecuteCommand(command, response);
            if (result != ExecuteStateEnum.WrongTrait)
                response.Status = result.ToString();
        }

        // States are attached only when the final status is not ERROR; GetStates(false) is used,
        // and since the device is online here, it returns trait states plus online.
        if (response.Status != ExecuteStateEnum.ERROR.ToString())
            response.States = GetStates(false).State;

        return response;
    }

    /// <summary>
    /// Public so other code can ask for a state report; every call restarts the 500 ms window
    /// instead of queuing a new report. It needs the timer that OnInit creates.
    /// </summary>
    public void OnValueChanged()
    {
        mReportStateDelayTimer.Stop();
        mReportStateDelayTimer.Start();
    }

    /// <summary>
    /// Event notifications skip the debounce and go straight to the parent's SendNotificationAsync.
    /// </summary>
    public async Task OnEventAsync(DeviceInfo deviceInfo)
    {
        await mParent.SendNotificationAsync(deviceInfo);
    }

    /// <summary>
    /// Builds the list of traits that report IsSet. The fixed order here sets the order of
    /// attributes in GetAttributes, the order of keys in GetStates and which result wins in
    /// Execute. A new trait needs a field, a property, an instance in OnCreate and a check here.
    /// </summary>
    private List<TraitBase> GetActiveTraits()
    {
        var data = new List<TraitBase>();

        if (BrightnessTrait.IsSet())
            data.Add(BrightnessTrait);

        if (ColorSettingTrait.IsSet())
            data.Add(ColorSettingTrait);

        if (DockTrait.IsSet())
            data.Add(DockTrait);

        if (EnergyStorageTrait.IsSet())
            data.Add(EnergyStorageTrait);

        if (FanSpeedTrait.IsSet())
            data.Add(FanSpeedTrait);

        if (OnOffTrait.IsSet())
            data.Add(OnOffTrait);

        if (RunCycleTrait.IsSet())
            data.Add(RunCycleTrait);

        if (SceneTrait.IsSet())
            data.Add(SceneTrait);

        if (StartStopTrait.IsSet())
            data.Add(StartStopTrait);

        if (TemperatureControl.IsSet())
            data.Add(TemperatureControl);

        if (TemperatureSettingTrait.IsSet())
            data.Add(TemperatureSettingTrait);

        if (ArmDisarmTrait.IsSet())
            data.Add(ArmDisarmTrait);

        if (HumiditySettingTrait.IsSet())
            data.Add(HumiditySettingTrait);

        if (LocatorTrait.IsSet())
            data.Add(LocatorTrait);

        if (FillTrait.IsSet())
            data.Add(FillTrait);

        if (LockUnlockTrait.IsSet())
            data.Add(LockUnlockTrait);

        if (OpenCloseTrait.IsSet())
            data.Add(OpenCloseTrait);

        if (RebootTrait.IsSet())
            data.Add(RebootTrait);

        if (RotationTrait.IsSet())
            data.Add(RotationTrait);

        if (ModesTrait.IsSet())
            data.Add(ModesTrait);

        if (TimerTrait.IsSet())
            data.Add(TimerTrait);

        if (TogglesTrait.IsSet())
            data.Add(TogglesTrait);

        if (ChannelTrait.IsSet())
            data.Add(ChannelTrait);

        if (CookTrait.IsSet())
            data.Add(CookTrait);

        if (InputSelectorTrait.IsSet())
            data.Add(InputSelectorTrait);

        if (ObjectDetectionTrait.IsSet())
            data.Add(ObjectDetectionTrait);

        if (TransportControlTrait.IsSet())
            data.Add(TransportControlTrait);

        if (VolumeTrait.IsSet())
            data.Add(VolumeTrait);

        if (SensorStateTrait.IsSet())
            data.Add(SensorStateTrait);

        return data;
    }

    /// <summary>
    /// Timer callback: builds a report-style state snapshot and queues it on the parent.
    /// </summary>
    private void OnReportStateDelay(object sender, System.Timers.ElapsedEventArgs e)
    {
        // GetStates(true) is used here, so an offline device reports only online set to false.
        mParent?.EnqeueReportState(GetStates(true));
    }

    /// <summary>
    /// Prefers a non-empty DisplayName; a null or empty DisplayName falls back to the host name.
    /// </summary>
    private string GetName()
    {
        if (!string.IsNullOrEmpty(DisplayName))
            return DisplayName;
        return Host.Name;
    }

    #endregion

    #region Convert Settings

    /// <summary>
    /// Migrates stored settings in place and returns the same list. An old DeviceType index is
    /// renamed to DeviceType2, and a DeviceType2 index becomes a DeviceTypes value renamed to
    /// DeviceType3.
    /// </summary>
    public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
    {
        // Matches the exact setting name; if it is absent, this block is skipped.
        var deviceTypeSetting = input.FirstOrDefault(x => x.Name == "DeviceType");
        if (deviceTypeSetting is { })
        {
            // An unboxing cast, so the stored value must be a boxed int, or an enum whose
            // underlying type is int.
            var index = (int)deviceTypeSetting.Value;
            switch (index)
            {
                // Maps the first list's positions to DeviceTypes, for example 7 becomes Light and
                // 14 becomes Thermostat.
                case 0:
                    deviceTypeSetting.Value = DeviceTypes.AirConditioningUnit;
                    break;
                case 1:
                    deviceTypeSetting.Value = DeviceTypes.AirPurifier;
                    break;
                case 2:
                    deviceTypeSetting.Value = DeviceTypes.CoffeeMaker;
                    break;
                case 3:
                    deviceTypeSetting.Value = DeviceTypes.Dishwasher;
                    break;
                case 4:
                    deviceTypeSetting.Value = DeviceTypes.Dryer;
                    break;
                case 5:
                    deviceTypeSetting.Value = DeviceTypes.Fan;
                    break;
                case 6:
                    deviceTypeSetting.Value = DeviceTypes.Kettle;
                    break;
                case 7:
                    deviceTypeSetting.Value = DeviceTypes.Light;
                    break;
                case 8:
                    deviceTypeSetting.Value = DeviceTypes.Outlet;
                    break;
                case 9:
                    deviceTypeSetting.Value = DeviceTypes.Oven;
                    break;
                case 10:
                    deviceTypeSetting.Value = DeviceTypes.Refrigerator;
                    break;
                case 11:
                    deviceTypeSetting.Value = DeviceTypes.Scene;
                    break;
                case 12:
                    deviceTypeSetting.Value = DeviceTypes.Sprinkler;
                    break;
                case 13:
                    deviceTypeSetting.Value = DeviceTypes.Switch;
                    break;
                case 14:
                    deviceTypeSetting.Value = DeviceTypes.Thermostat;
                    break;
                case 15:
                    deviceTypeSetting.Value = DeviceTypes.Vacuum;
                    break;
                case 16:
                    deviceTypeSetting.Value = DeviceTypes.Washer;
                    break;
            }

            // The rename happens even when the index matched no case; the value is then left as
            // the original int.
            deviceTypeSetting.Name = "DeviceType2";
        }

        // The first block has already renamed its setting to DeviceType2, so this lookup can
        // return that same setting. Its new value is then cast to int and mapped again through the
        // table below.
        var deviceType2Setting = input.FirstOrDefault(x => x.Name == "DeviceType2");
        if (deviceType2Setting is { })
        {
            var index = (int)deviceType2Setting.Value;
            switch (index)
            {
                // The second table starts at 1, so 0 or anything above 41 leaves the value as is.
                // For example, 22 becomes Light and 7 becomes CoffeeMaker, so the same number
                // means a different type than in the first table.
                case 1:
                    deviceType2Setting.Value = DeviceTypes.AirFreshener;
                    break;
                case 2:
                    deviceType2Setting.Value = DeviceTypes.AirPurifier;
                    break;
                case 3:
                    deviceType2Setting.Value = DeviceTypes.Awning;
                    break;
                case 4:
                    deviceType2Setting.Value = DeviceTypes.Bathtub;
                    break;
                case 5:
                    deviceType2Setting.Value = DeviceTypes.Blinds;
                    break;
                case 6:
                    deviceType2Setting.Value = DeviceTypes.Boiler;
                    break;
                case 7:
                    deviceType2Setting.Value = DeviceTypes.CoffeeMaker;
                    break;
                case 8:
                    deviceType2Setting.Value = DeviceTypes.Curtain;
                    break;
                case 9:
                    deviceType2Setting.Value = DeviceTypes.Dehumidifier;
                    break;
                case 10:
                    deviceType2Setting.Value = DeviceTypes.Dishwasher;
                    break;
                case 11:
                    deviceType2Setting.Value = DeviceTypes.Door;
                    break;
                case 12:
                    deviceType2Setting.Value = DeviceTypes.Dryer;
                    break;
                case 13:
                    deviceType2Setting.Value = DeviceTypes.Fan;
                    break;
                case 14:
                    deviceType2Setting.Value = DeviceTypes.Faucet;
                    break;
                case 15:
                    deviceType2Setting.Value = DeviceTypes.Fireplace;
                    break;
                case 16:
                    deviceType2Setting.Value = DeviceTypes.GarageDoor;
                    break;
                case 17:
                    deviceType2Setting.Value = DeviceTypes.Gate;
                    break;
                case 18:
                    deviceType2Setting.Value = DeviceTypes.Heater;
                    break;
                case 19:
                    deviceType2Setting.Value = DeviceTypes.Hood;
                    break;
                case 20:
                    deviceType2Setting.Value = DeviceTypes.Humidifier;
                    break;
                case 21:
                    deviceType2Setting.Value = DeviceTypes.Kettle;
                    break;
                case 22:
                    deviceType2Setting.Value = DeviceTypes.Light;
                    break;
                case 23:
                    deviceType2Setting.Value = DeviceTypes.Lock;
                    break;
                case 24:
                    deviceType2Setting.Value = DeviceTypes.Mop;
                    break;
                case 25:
                    deviceType2Setting.Value = DeviceTypes.Microwave;
                    break;
                case 26:
                    deviceType2Setting.Value = DeviceTypes.Outlet;
                    break;
                case 27:
                    deviceType2Setting.Value = DeviceTypes.Oven;
                    break;
                case 28:
                    deviceType2Setting.Value = DeviceTypes.Pergola;
                    break;
                case 29:
                    deviceType2Setting.Value = DeviceTypes.Refrigerator;
                    break;
                case 30:
                    deviceType2Setting.Value = DeviceTypes.Scene;
                    break;
                case 31:
                    deviceType2Setting.Value = DeviceTypes.SecuritySystem;
                    break;
                case 32:
                    deviceType2Setting.Value = DeviceTypes.Shutter;
                    break;
                case 33:
                    deviceType2Setting.Value = DeviceTypes.Shower;
                    break;
                case 34:
                    deviceType2Setting.Value = DeviceTypes.Sprinkler;
                    break;
                case 35:
                    deviceType2Setting.Value = DeviceTypes.Switch;
                    break;
                case 36:
                    deviceType2Setting.Value = DeviceTypes.Thermostat;
                    break;
                case 37:
                    deviceType2Setting.Value = DeviceTypes.Vacuum;
                    break;
                case 38:
                    deviceType2Setting.Value = DeviceTypes.Valve;
                    break;
                case 39:
                    deviceType2Setting.Value = DeviceTypes.Washer;
                    break;
                case 40:
                    deviceType2Setting.Value = DeviceTypes.WaterHeater;
                    break;
                case 41:
                    deviceType2Setting.Value = DeviceTypes.Window;
                    break;
            }

            // The final name matches the DeviceType3 property; as in the first block, the rename
            // does not depend on whether a case matched.
            deviceType2Setting.Name = "DeviceType3";
        }

        // The input list is returned after its entries were changed in place; no new list is
        // built.
        return input;
    }

    #endregion
}
