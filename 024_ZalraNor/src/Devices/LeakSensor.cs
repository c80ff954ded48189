/*
 * Exposes a leak sensor as a node with one required reading, LeakDetected, and four optional
 * status characteristics, each editable as a node setting. The lifecycle is the same as the other
 * devices here. OnCreate instantiates and numbers the references, OnStartAsync appends them to the
 * shared ReferenceList, and GetAccessoryData wraps that list in a single HAPService on the base
 * accessory. The result stays null until LeakDetected holds a value.
 */
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using ZalraNor.Devices.Base;
using ZalraNor.HAP;
using ZalraNor.HAP.Service;
using ZalraNor.References;

namespace ZalraNor.Devices;

/// <summary>
/// Represents a Leak Sensor.
/// </summary>
[Serializable]
[NodeInfo(DisplayName = "Leak Sensor", Icon = "LeakSensor.svg",
    Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
public class LeakSensor : HAPDevice
{
    /// <summary>
    /// LeakDetected is the only field the accessory check depends on. The four status fields are
    /// optional extras that travel in the same service.
    /// </summary>
    private LeakDetected _leakDetectedReference;
    private StatusActive _statusActiveReference;
    private StatusFault _statusFaultReference;
    private StatusTampered _statusTamperedReference;
    private StatusLowBattery _statusLowBatteryReference;

    /// <summary>
    /// Leak Detected <see cref="NodeSettingAttribute"/>
    /// </summary>
    [NodeSetting(DisplayName = "Leak Detected", Category = "	Required",
        Description =
            "This characteristic indicates if a sensor detected a leak (e.g. water leak, gas leak). A value of 1 indicates that a leak is detected. Value should return to 0 when leak stops. Meaning of values:\r\n0 - Leak is not detected\r\n1 - Leak is detected")]
    public LeakDetected LeakDetectedReference
    {
        get => _leakDetectedReference;
        set
        {
            _leakDetectedReference = value;
            // The property name is passed as a literal, so it has to be changed by hand together
            // with the property.
            OnPropertyChanged("LeakDetectedReference");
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
            // Same pattern as above: assign first, then notify, so listeners reading the property
            // see the new reference.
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
    /// Fresh node constructor. It leaves every reference null until OnCreate fills them in.
    /// </summary>
    public LeakSensor()
    {
    }

    /// <summary>
    /// Deserialization constructor. It defers to the base and creates no references itself.
    /// </summary>
    public LeakSensor(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <inheritdoc />
    protected override void OnCreate()
    {
        // The base creation logic runs before these references exist.
        base.OnCreate();
        LeakDetectedReference = new LeakDetected();
        StatusActiveReference = new StatusActive();
        StatusFaultReference = new StatusFault();
        StatusTamperedReference = new StatusTampered();
        StatusLowBatteryReference = new StatusLowBattery();
        // Numbering starts at 9 with LeakDetected and ends at 13 with StatusLowBattery, matching
        // the order used in OnStartAsync.
        LeakDetectedReference.Iid = 9;
        StatusActiveReference.Iid = 10;
        StatusFaultReference.Iid = 11;
        StatusTamperedReference.Iid = 12;
        StatusLowBatteryReference.Iid = 13;
    }

    /// <inheritdoc />
    protected override async Task OnStartAsync()
    {
        // Awaiting the base first keeps whatever it adds to ReferenceList ahead of the sensor
        // characteristics.
        await base.OnStartAsync();
        ReferenceList.Add(LeakDetectedReference);
        ReferenceList.Add(StatusActiveReference);
        ReferenceList.Add(StatusFaultReference);
        ReferenceList.Add(StatusTamperedReference);
        // All five are appended unconditionally, so the service will also carry optional
        // references that were never set.
        ReferenceList.Add(StatusLowBatteryReference);
    }

    /// <inheritdoc />
    public override Accessory? GetAccessoryData()
    {
        // LeakDetected is the sole gate. A sensor with every status reference set but no leak
        // reading still returns null.
        if (LeakDetectedReference.IsSet() == false)
        {
            return null;
        }

        // If the base cannot build an accessory, this method returns null rather than creating an
        // orphan service.
        var accessory = base.GetAccessoryData();
        if (accessory == null)
        {
            return null;
        }

        // The service is built from the full ReferenceList gathered during start.
        var service = new HAPService("83", 8, ReferenceList);
        accessory.Services.Add(service);

        // The accessory returned is the base's object with this sensor's service appended to its
        // Services.
        return accessory;
    }
}
