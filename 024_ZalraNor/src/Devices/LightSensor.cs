/*
 * Publishes an ambient light sensor node. The current light level is required, and four optional
 * status characteristics are editable as node settings. References are created and numbered in
 * OnCreate, appended to ReferenceList in OnStartAsync, and wrapped into one HAPService by
 * GetAccessoryData. GetAccessoryData returns null until the light level reference holds a value or
 * when the base cannot supply an accessory.
 */
using BOSCommon.Node.Attributes;
using ZalraNor.Devices.Base;
using ZalraNor.HAP;
using ZalraNor.HAP.Service;
using ZalraNor.References;
using System.Runtime.Serialization;

namespace ZalraNor.Devices;

/// <summary>
/// Represents a Light Sensor.
/// </summary>
[Serializable]
[NodeInfo(DisplayName = "Light Sensor", Icon = "LightSensor.svg",
    Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
public class LightSensor : HAPDevice
{
    /// <summary>
    /// The light level is the single required field. The four status fields match those of the leak
    /// sensor and are optional here too.
    /// </summary>
    private CurrentAmbientLightLevel _currentAmbientLightLevelReference;
    private StatusActive _statusActiveReference;
    private StatusFault _statusFaultReference;
    private StatusTampered _statusTamperedReference;
    private StatusLowBattery _statusLowBatteryReference;

    /// <summary>
    /// Current Ambient Light Level <see cref="NodeSettingAttribute"/>
    /// </summary>
    [NodeSetting(DisplayName = "Current Ambient Light Level", Category = "	Required",
        Description =
            "This characteristic indicates the current light level. The value is expressed in Lux units (lumens/m2). Minimum value is 0,0001, maximum value is 100000.")]
    public CurrentAmbientLightLevel CurrentAmbientLightLevelReference
    {
        get => _currentAmbientLightLevelReference;
        set
        {
            _currentAmbientLightLevelReference = value;
            // The property name is hard-coded as a string, so a rename must update this literal as
            // well.
            OnPropertyChanged("CurrentAmbientLightLevelReference");
        }
    }

    /// <summary>
    /// Status Active <see cref="NodeSettingAttribute"/>
    /// </summary>
    [NodeSetting(DisplayName = "Status Active", Category = "Optional",
        Description =
            "This characteristic describes an accessoryʼs current working status. A value of true indicates that the accessory is active and is functioning without any errors.")]
    public StatusActive StatusActiveReference
    {
        get => _statusActiveReference;
        set
        {
            _statusActiveReference = value;
            // The setter stores the new reference before notifying, so handlers that read the
            // property observe the updated value.
            OnPropertyChanged("StatusActiveReference");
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
    /// Status Tampered <see cref="NodeSettingAttribute"/>
    /// </summary>
    [NodeSetting(DisplayName = "Status Tampered", Category = "Optional",
        Description =
            "This characteristic describes an accessory which has been tampered with. A status of 1 indicates that the accessory has been tampered with. Value should return to 0 when the accessory has been reset to a non - tampered state.\r\n0 - Accessory is not tampered\r\n1 - Accessory is tampered with")]
    public StatusTampered StatusTamperedReference
    {
        get => _statusTamperedReference;
        set
        {
            _statusTamperedReference = value;
            OnPropertyChanged("StatusTamperedReference");
        }
    }

    /// <summary>
    /// Status Low Battery <see cref="NodeSettingAttribute"/>
    /// </summary>
    [NodeSetting(DisplayName = "Status Low Battery", Category = "Optional",
        Description =
            "This characteristic describes an accessoryʼs battery status. A status of 1 indicates that the battery level of the accessory is low. Value should return to 0 when the battery charges to a level thats above the low threshold.\r\n0 - Battery level is normal\r\n1 - Battery level is low")]
    public StatusLowBattery StatusLowBatteryReference
    {
        get => _statusLowBatteryReference;
        set
        {
            _statusLowBatteryReference = value;
            OnPropertyChanged("StatusLowBatteryReference");
        }
    }

    /// <summary>
    /// Creates an empty sensor. Its references are assigned later by OnCreate.
    /// </summary>
    public LightSensor()
    {
    }

    /// <summary>
    /// Restores a serialized sensor. Only the base constructor runs, and no reference is created
    /// here.
    /// </summary>
    public LightSensor(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <inheritdoc />
    protected override void OnCreate()
    {
        // Base creation completes before this class builds its own references.
        base.OnCreate();
        CurrentAmbientLightLevelReference = new CurrentAmbientLightLevel();
        StatusActiveReference = new StatusActive();
        StatusFaultReference = new StatusFault();
        StatusTamperedReference = new StatusTampered();
        StatusLowBatteryReference = new StatusLowBattery();
        // The light level takes Iid 9 and the status references take 10 to 13, in the same order
        // as the appends in OnStartAsync.
        CurrentAmbientLightLevelReference.Iid = 9;
        StatusActiveReference.Iid = 10;
        StatusFaultReference.Iid = 11;
        StatusTamperedReference.Iid = 12;
        StatusLowBatteryReference.Iid = 13;
    }

    /// <inheritdoc />
    protected override async Task OnStartAsync()
    {
        // Base start first, so its ReferenceList entries precede the sensor characteristics.
        await base.OnStartAsync();
        ReferenceList.Add(CurrentAmbientLightLevelReference);
        ReferenceList.Add(StatusActiveReference);
        ReferenceList.Add(StatusFaultReference);
        ReferenceList.Add(StatusTamperedReference);
        // The optional status references are appended even when they hold no value.
        ReferenceList.Add(StatusLowBatteryReference);
    }

    /// <inheritdoc />
    public override Accessory? GetAccessoryData()
    {
        // Only the light level is checked. Setting every status flag while leaving the light level
        // unset still gives null.
        if (CurrentAmbientLightLevelReference.IsSet() == false)
        {
            return null;
        }

        // Propagates a null from the base so no service is built for a missing accessory.
        var accessory = base.GetAccessoryData();
        if (accessory == null)
        {
            return null;
        }

        // Wraps the entire ReferenceList in one service and attaches it to the base accessory.
        var service = new HAPService("84", 8, ReferenceList);
        accessory.Services.Add(service);

        // The returned accessory is the base's object, now carrying the sensor's service.
        return accessory;
    }
}
