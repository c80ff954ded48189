/*
 * Models an air purifier as a HAP accessory with three required and three optional characteristic
 * references, each exposed as an editable node setting. OnCreate builds every reference and gives
 * it an Iid from 0x9 to 0xE. OnStartAsync appends the references to ReferenceList after the base
 * start has run. GetAccessoryData wraps that list in a single service on top of the base
 * accessory. GetAccessoryData dereferences the required references directly, so they must be
 * non-null by then. Until all three report IsSet(), no accessory is produced.
 */
#region

using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using ZalraNor.Devices.Base;
using ZalraNor.HAP;
using ZalraNor.HAP.Service;
using ZalraNor.References;
using ZalraNor.References.Base;

#endregion

namespace ZalraNor.Devices;

[Serializable]
[NodeInfo(DisplayName = "Air Purifier", Icon = "AirPurifier.svg", Parents = "ZalraNor.Endpoints, ZalraNor; " +
                                                                             "ZalraNor.EndpointsFolder, ZalraNor")]
public class AirPurifier : HAPDevice
{
    /// <summary>
    /// In the shown code these fields are written only through their property setters, so every
    /// assignment raises OnPropertyChanged.
    /// </summary>
    private Active _activeReference;
    private CurrentAirPurifierState _currentAirPurifierStateReference;
    private TargetAirPurifierState _targetAirPurifierStateReference;
    private RotationSpeed _rotationSpeedReference;
    private SwingMode _swingModeReference;
    private LockPhysicalControls _lockPhysicalControlsReference;

    public AirPurifier()
    {
    }

    public AirPurifier(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <summary>
    /// The \tRequired category on this setting and the next two marks exactly the references that
    /// GetAccessoryData checks with IsSet(); keep the category and that check in step.
    /// </summary>
    [NodeSetting(DisplayName = "Active", Category = "\tRequired",
        Description = "The Active characteristic indicates whether the service is currently active. Minimum value is 0, maximum value is 1. Meaning of values:\r\n0 - Inactive\r\n1 - Active")]
    public Active ActiveReference
    {
        get => _activeReference;
        set
        {
            // The old and new values are not compared, so every assignment raises a notification,
            // including the six in OnCreate; nameof keeps the reported name matching the property
            // after a rename.
            _activeReference = value;
            OnPropertyChanged(nameof(ActiveReference));
        }
    }

    [NodeSetting(DisplayName = "Current Air Purifier State", Category = "\tRequired",
        Description = "This characteristic describes the current state of the air purifier. Minimum value is 0, maximum value is 2. Meaning of values:\r\n0 - Inactive\r\n1 - Idle\r\n2 - Purifying Air")]
    public CurrentAirPurifierState CurrentAirPurifierStateReference
    {
        get => _currentAirPurifierStateReference;
        set
        {
            _currentAirPurifierStateReference = value;
            OnPropertyChanged(nameof(CurrentAirPurifierStateReference));
        }
    }

    [NodeSetting(DisplayName = "Target Air Purifier State", Category = "\tRequired",
        Description = "This characteristic describes the target state of the air purifier. Minimum value is 0, maximum value is 1. Meaning of values:\r\n0 - Manual\r\n1 - Auto\r\n")]
    public TargetAirPurifierState TargetAirPurifierStateReference
    {
        get => _targetAirPurifierStateReference;
        set
        {
            _targetAirPurifierStateReference = value;
            OnPropertyChanged(nameof(TargetAirPurifierStateReference));
        }
    }

    [NodeSetting(DisplayName = "Rotation Speed", Category = "Optional",
        Description = "This characteristic describes the rotation speed of a fan. Minimum value is 0, maximum value is 100.")]
    public RotationSpeed RotationSpeedReference
    {
        get => _rotationSpeedReference;
        set
        {
            _rotationSpeedReference = value;
            OnPropertyChanged(nameof(RotationSpeedReference));
        }
    }

    [NodeSetting(DisplayName = "Swing Mode", Category = "Optional",
        Description = "This characteristic describes if swing mode is enabled. Minimum value is 0, maximum value is 1. Meaning of values:\r\n0 - Swing Disabled\r\n1 - Swing Enabled\r\n")]
    public SwingMode SwingModeReference
    {
        get => _swingModeReference;
        set
        {
            _swingModeReference = value;
            OnPropertyChanged(nameof(SwingModeReference));
        }
    }

    [NodeSetting(DisplayName = "Lock Physical Controls", Category = "Optional",
        Description = "This characteristic describes a way to lock a set of physical controls on an accessory (e.g. child lock). Minimum value is 0, maximum value is 1. Meaning of values:\r\n0 - Control Lock Disabled\r\n1 - Control Lock Enabled\r\n")]
    public LockPhysicalControls LockPhysicalControlsReference
    {
        get => _lockPhysicalControlsReference;
        set
        {
            _lockPhysicalControlsReference = value;
            OnPropertyChanged(nameof(LockPhysicalControlsReference));
        }
    }

    protected override void OnCreate()
    {
        base.OnCreate();

        ActiveReference = new Active();
        CurrentAirPurifierStateReference = new CurrentAirPurifierState();
        TargetAirPurifierStateReference = new TargetAirPurifierState();
        RotationSpeedReference = new RotationSpeed();
        SwingModeReference = new SwingMode();
        LockPhysicalControlsReference = new LockPhysicalControls();

        // Each characteristic gets its own Iid, in sequence from 0x9 to 0xE, all above the 0x8
        // passed to HAPService in GetAccessoryData; a new characteristic needs a value not already
        // used here and not 0x8.
        ActiveReference.Iid = 0x9;
        CurrentAirPurifierStateReference.Iid = 0xA;
        TargetAirPurifierStateReference.Iid = 0xB;
        RotationSpeedReference.Iid = 0xC;
        SwingModeReference.Iid = 0xD;
        LockPhysicalControlsReference.Iid = 0xE;
    }

    protected override async Task OnStartAsync()
    {
        await base.OnStartAsync();

        // Adds to the list rather than replacing it, in the same order as the Iids;
        // GetAccessoryData hands ReferenceList to the service, so a reference left out here is not
        // passed to it.
        ReferenceList.Add(ActiveReference);
        ReferenceList.Add(CurrentAirPurifierStateReference);
        ReferenceList.Add(TargetAirPurifierStateReference);
        ReferenceList.Add(RotationSpeedReference);
        ReferenceList.Add(SwingModeReference);
        ReferenceList.Add(LockPhysicalControlsReference);
    }

    public override Accessory GetAccessoryData()
    {
        // Example: with Active and Current Air Purifier State set but Target Air Purifier State
        // unset, the condition is true and null is returned; the three optional references are
        // never checked.
        if (!ActiveReference.IsSet() || !CurrentAirPurifierStateReference.IsSet() || !TargetAirPurifierStateReference.IsSet())
            return null;

        // A null from the base is passed on unchanged, and no service is added.
        var result = base.GetAccessoryData();
        if (result == null)
            return null;

        // The whole of ReferenceList goes into this one service, optional references included,
        // whether or not they are set.
        var service = new HAPService("BB", 0x8, ReferenceList);
        result.Services.Add(service);

        return result;
    }
}
