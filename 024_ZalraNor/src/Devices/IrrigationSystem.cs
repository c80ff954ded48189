/*
 * Models an irrigation accessory as a node whose five characteristic references can be edited as
 * node settings. OnCreate builds each reference and gives it a fixed Iid. OnStartAsync then
 * appends all five to the inherited ReferenceList, and GetAccessoryData wraps that list in one
 * HAPService added to the accessory the base class builds. No accessory is returned until Active,
 * ProgramMode and InUse all hold a value, so the create and start steps must run and those three
 * must be set first.
 */
using BOSCommon.Node.Attributes;
using ZalraNor.Devices.Base;
using ZalraNor.HAP;
using ZalraNor.HAP.Service;
using ZalraNor.References;
using System.Runtime.Serialization;

namespace ZalraNor.Devices;

/// <summary>
/// Represents an Irrigation System.
/// </summary>
[Serializable]
[NodeInfo(DisplayName = "Irrigation System", Icon = "IrrigationSystem.svg",
    Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
public class IrrigationSystem : HAPDevice
{
    /// <summary>
    /// Backing fields for the five references. Each is replaced only through its property, so the
    /// change notification always fires.
    /// </summary>
    private Active _activeReference;
    private ProgramMode _programModeReference;
    private InUse _inUseReference;
    private RemainingDuration _remainingDurationReference;
    private StatusFault _statusFaultReference;

    /// <summary>
    /// Active <see cref="NodeSettingAttribute"/>
    /// </summary>
    [NodeSetting(DisplayName = "Active", Category = "	Required",
        Description =
            "The Active characteristic indicates whether the service is currently active. Minimum value is 0, maximum value is 1. Meaning of values:\r\n0 - Inactive\r\n1 - Active")]
    public Active ActiveReference
    {
        get => _activeReference;
        set
        {
            _activeReference = value;
            // The string must match the property name. Renaming the property without updating it
            // would raise notifications under a name that no longer exists.
            OnPropertyChanged("ActiveReference");
        }
    }

    /// <summary>
    /// Program Mode <see cref="NodeSettingAttribute"/>
    /// </summary>
    [NodeSetting(DisplayName = "Program Mode", Category = "	Required",
        Description =
            "This characteristic describes if there are programs scheduled on the accessory. If there are Programs scheduled on the accessory and the accessory is used for manual operation, the value of this characteristic must be Program Scheduled, currently overridden to manual mode. Minimum value is 0, maximum value is 2. Meaning of values:\r\n0 - No Programs Scheduled\r\n1 - Program Scheduled\r\n2 - Program Scheduled, currently overriden to manual mode")]
    public ProgramMode ProgramModeReference
    {
        get => _programModeReference;
        set
        {
            _programModeReference = value;
            OnPropertyChanged("ProgramModeReference");
        }
    }

    /// <summary>
    /// In Use <see cref="NodeSettingAttribute"/>
    /// </summary>
    [NodeSetting(DisplayName = "In Use", Category = "	Required",
        Description =
            "This characteristic describes if the service is in use. The service must be Active before the value of this characteristic can be set to in use. Minimum value is 0, maximum value is 1. Meaning of values:\r\n0 - Not in use\r\n1 - In use\r\n")]
    public InUse InUseReference
    {
        get => _inUseReference;
        set
        {
            _inUseReference = value;
            OnPropertyChanged("InUseReference");
        }
    }

    /// <summary>
    /// RemainingDuration <see cref="NodeSettingAttribute"/>
    /// </summary>
    [NodeSetting(DisplayName = "RemainingDuration", Category = "Optional",
        Description =
            "This characteristic describes the remaining duration on the accessory. Minimum value is 0, maximum value is 3600.")]
    public RemainingDuration RemainingDurationReference
    {
        get => _remainingDurationReference;
        set
        {
            _remainingDurationReference = value;
            OnPropertyChanged("RemainingDurationReference");
        }
    }

    /// <summary>
    /// Status Fault <see cref="NodeSettingAttribute"/>
    /// </summary>
    [NodeSetting(DisplayName = "Status Fault", Category = "Optional",
        Description =
            "This characteristic describes an accessory which has a fault. A non-zero value indicates that the accessory has experienced a fault that may be interfering with its intended functionality. A value of 0 indicates that there is no fault.\r\n0 - No Fault\r\n1 - General Fault")]
    public StatusFault StatusFaultReference
    {
        get => _statusFaultReference;
        set
        {
            _statusFaultReference = value;
            OnPropertyChanged("StatusFaultReference");
        }
    }

    /// <summary>
    /// Creates a new node. The references stay null until OnCreate runs, and every other method
    /// here dereferences them.
    /// </summary>
    public IrrigationSystem()
    {
    }

    /// <summary>
    /// Used when restoring a serialized node. It only forwards to the base constructor, and nothing
    /// in this class creates or numbers the references on this path.
    /// </summary>
    public IrrigationSystem(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <inheritdoc />
    protected override void OnCreate()
    {
        // The references are created before any Iid is assigned, because each Iid assignment
        // dereferences the new object.
        base.OnCreate();
        ActiveReference = new Active();
        ProgramModeReference = new ProgramMode();
        InUseReference = new InUse();
        RemainingDurationReference = new RemainingDuration();
        StatusFaultReference = new StatusFault();
        // Iids run from 9 to 13 in the same order the references are later appended to
        // ReferenceList. No two characteristics of this device share a value.
        ActiveReference.Iid = 9;
        ProgramModeReference.Iid = 10;
        InUseReference.Iid = 11;
        RemainingDurationReference.Iid = 12;
        StatusFaultReference.Iid = 13;
    }

    /// <inheritdoc />
    protected override async Task OnStartAsync()
    {
        await base.OnStartAsync();
        // Runs after the base start, so the five characteristics come after anything the base
        // placed in ReferenceList. The optional ones are appended whether or not they hold a
        // value.
        ReferenceList.Add(ActiveReference);
        ReferenceList.Add(ProgramModeReference);
        ReferenceList.Add(InUseReference);
        ReferenceList.Add(RemainingDurationReference);
        ReferenceList.Add(StatusFaultReference);
    }

    /// <inheritdoc />
    public override Accessory? GetAccessoryData()
    {
        // Only the three required references are checked. For example, if Active and InUse are set
        // but ProgramMode is not, null is returned before the base accessory is built.
        if (ActiveReference.IsSet() == false ||
            ProgramModeReference.IsSet() == false ||
            InUseReference.IsSet() == false)
        {
            return null;
        }

        // A null from the base also gives null, so a service is never attached to a missing
        // accessory.
        var accessory = base.GetAccessoryData();
        if (accessory == null)
        {
            return null;
        }

        // The service receives the whole ReferenceList, so its contents depend on OnStartAsync
        // having run before this call.
        var service = new HAPService("CF", 8, ReferenceList);
        accessory.Services.Add(service);

        return accessory;
    }
}
