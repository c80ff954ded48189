/*
 * Models an air quality sensor as a HAP accessory with one required characteristic, Air Quality,
 * and ten optional ones: six pollutant densities and four status flags. OnCreate creates the
 * references and numbers them with Iids from 0x9 to 0x13. OnStartAsync, after the base start,
 * appends them to ReferenceList in the same order. GetAccessoryData puts that list into a single
 * service added to the base accessory. That only happens once AirQuality reports IsSet();
 * otherwise it returns null. All eleven references must exist before GetAccessoryData or the HAP
 * service sees them, which OnCreate ensures for new devices.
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
[NodeInfo(DisplayName = "Air Quality Sensor", Icon = "AirQualitySensor.svg", Parents = "ZalraNor.Endpoints, ZalraNor; " +
                                                                                         "ZalraNor.EndpointsFolder, ZalraNor")]
public class AirQualitySensor : HAPDevice
{
    /// <summary>
    /// Each field is written in the shown code only through its property, so every change raises
    /// OnPropertyChanged with the property's name.
    /// </summary>
    private AirQuality _airQualityReference;
    private OzoneDensity _ozoneDensityReference;
    private NitrogenDioxideDensity _nitrogenDioxideDensityReference;
    private SulphurDioxideDensity _sulphurDioxideDensityReference;
    private PM25Density _pm25DensityReference;
    private PM10Density _pm10DensityReference;
    private VOCDensity _vocDensityReference;
    private StatusActive _statusActiveReference;
    private StatusFault _statusFaultReference;
    private StatusTampered _statusTamperedReference;
    private StatusLowBattery _statusLowBatteryReference;

    public AirQualitySensor()
    {
    }

    public AirQualitySensor(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <summary>
    /// This is the only setting in the \tRequired category, and it matches the single IsSet() check
    /// in GetAccessoryData; changing one without the other lets the two disagree.
    /// </summary>
    [NodeSetting(DisplayName = "Air Quality", Category = "\tRequired",
        Description = "This characteristic describes the subject assessment of air quality. Minimum value is 0, maximum value is 5. Meaning of values:\r\n0 - Unknown\r\n1 - Excellent\r\n2 - Good\r\n3 - Fair\r\n4 - Inferior\r\n5 - Poor")]
    public AirQuality AirQualityReference
    {
        get => _airQualityReference;
        set
        {
            // The setter has no equality check, so reassigning the same reference still raises a
            // notification; nameof keeps the notified name tied to the property.
            _airQualityReference = value;
            OnPropertyChanged(nameof(AirQualityReference));
        }
    }

    /// <summary>
    /// The 0 to 1000 range in this and the other density descriptions is text shown with the
    /// setting; nothing in this class checks values against it.
    /// </summary>
    [NodeSetting(DisplayName = "Ozone Density", Category = "Optional",
        Description = "This characteristic indicates the current ozone density in micrograms/m3. Minimum value is 0, maximum value is 1000.")]
    public OzoneDensity OzoneDensityReference
    {
        get => _ozoneDensityReference;
        set
        {
            _ozoneDensityReference = value;
            OnPropertyChanged(nameof(OzoneDensityReference));
        }
    }

    [NodeSetting(DisplayName = "Nitrogen Dioxide Density", Category = "Optional",
        Description = "This characteristic indicates the current NO2 density in micrograms/m3. Minimum value is 0, maximum value is 1000.")]
    public NitrogenDioxideDensity NitrogenDioxideDensityReference
    {
        get => _nitrogenDioxideDensityReference;
        set
        {
            _nitrogenDioxideDensityReference = value;
            OnPropertyChanged(nameof(NitrogenDioxideDensityReference));
        }
    }

    [NodeSetting(DisplayName = "Sulphur Dioxide Density", Category = "Optional",
        Description = "This characteristic indicates the current SO2 density in micrograms/m3. Minimum value is 0, maximum value is 1000.")]
    public SulphurDioxideDensity SulphurDioxideDensityReference
    {
        get => _sulphurDioxideDensityReference;
        set
        {
            _sulphurDioxideDensityReference = value;
            OnPropertyChanged(nameof(SulphurDioxideDensityReference));
        }
    }

    [NodeSetting(DisplayName = "PM2.5 Density", Category = "Optional",
        Description = "This characteristic indicates the current PM2.5 micrometer particulate density in micrograms/m3. Minimum value is 0, maximum value is 1000.")]
    public PM25Density PM25DensityReference
    {
        get => _pm25DensityReference;
        set
        {
            _pm25DensityReference = value;
            OnPropertyChanged(nameof(PM25DensityReference));
        }
    }

    [NodeSetting(DisplayName = "PM10 Density", Category = "Optional",
        Description = "This characteristic indicates the current PM10 micrometer particulate density in micrograms/m3. Minimum value is 0, maximum value is 1000.")]
    public PM10Density PM10DensityReference
    {
        get => _pm10DensityReference;
        set
        {
            _pm10DensityReference = value;
            OnPropertyChanged(nameof(PM10DensityReference));
        }
    }

    [NodeSetting(DisplayName = "VOC Density", Category = "Optional",
        Description = "This characteristic indicates the current volatile organic compound density in micrograms/m3. Minimum value is 0, maximum value is 1000.")]
    public VOCDensity VOCDensityReference
    {
        get => _vocDensityReference;
        set
        {
            _vocDensityReference = value;
            OnPropertyChanged(nameof(VOCDensityReference));
        }
    }

    [NodeSetting(DisplayName = "Status Active", Category = "Optional",
        Description = "This characteristic describes an accessoryʼs current working status. A value of true indicates that the accessory is active and is functioning without any errors.")]
    public StatusActive StatusActiveReference
    {
        get => _statusActiveReference;
        set
        {
            _statusActiveReference = value;
            OnPropertyChanged(nameof(StatusActiveReference));
        }
    }

    [NodeSetting(DisplayName = "Status Fault", Category = "Optional",
        Description =
            "This characteristic describes an accessory which has a fault. A non-zero value indicates that the accessory has experienced a fault that may be interfering with its intended functionality. A value of 0 indicates that there is no fault.\r\n0 - No Fault\r\n1 - General Fault")]
    public StatusFault StatusFaultReference
    {
        get => _statusFaultReference;
        set
        {
            _statusFaultReference = value;
            OnPropertyChanged(nameof(StatusFaultReference));
        }
    }

    [NodeSetting(DisplayName = "Status Tampered", Category = "Optional",
        Description =
            "This characteristic describes an accessory which has been tampered with. A status of 1 indicates that the accessory has been tampered with. Value should return to 0 when the accessory has been reset to a non - tampered state.\r\n0 - Accessory is not tampered\r\n1 - Accessory is tampered with")]
    public StatusTampered StatusTamperedReference
    {
        get => _statusTamperedReference;
        set
        {
            _statusTamperedReference = value;
            OnPropertyChanged(nameof(StatusTamperedReference));
        }
    }

    /// <summary>
    /// This class lists StatusLowBattery as Optional, while Battery lists the same type under
    /// \tRequired and checks it in its GetAccessoryData.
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
            OnPropertyChanged(nameof(StatusLowBatteryReference));
        }
    }

    protected override void OnCreate()
    {
        // The base setup runs first, and then all eleven references are replaced with fresh
        // instances.
        base.OnCreate();

        AirQualityReference = new AirQuality();
        OzoneDensityReference = new OzoneDensity();
        NitrogenDioxideDensityReference = new NitrogenDioxideDensity();
        SulphurDioxideDensityReference = new SulphurDioxideDensity();
        PM25DensityReference = new PM25Density();
        PM10DensityReference = new PM10Density();
        VOCDensityReference = new VOCDensity();
        StatusActiveReference = new StatusActive();
        StatusFaultReference = new StatusFault();
        StatusTamperedReference = new StatusTampered();
        StatusLowBatteryReference = new StatusLowBattery();

        // The Iids run in sequence with no gaps, from 0x9 for AirQuality to 0x13 (decimal 19) for
        // StatusLowBattery. That makes eleven values, all above the 0x8 given to HAPService. A new
        // characteristic needs an unused value, and 0x14 is the next one.
        AirQualityReference.Iid = 0x9;
        OzoneDensityReference.Iid = 0xA;
        NitrogenDioxideDensityReference.Iid = 0xB;
        SulphurDioxideDensityReference.Iid = 0xC;
        PM25DensityReference.Iid = 0xD;
        PM10DensityReference.Iid = 0xE;
        VOCDensityReference.Iid = 0xF;
        StatusActiveReference.Iid = 0x10;
        StatusFaultReference.Iid = 0x11;
        StatusTamperedReference.Iid = 0x12;
        StatusLowBatteryReference.Iid = 0x13;
    }

    protected override async Task OnStartAsync()
    {
        await base.OnStartAsync();

        // The order here follows the Iid order. Anything not appended is not passed to the service
        // built in GetAccessoryData.
        ReferenceList.Add(AirQualityReference);
        ReferenceList.Add(OzoneDensityReference);
        ReferenceList.Add(NitrogenDioxideDensityReference);
        ReferenceList.Add(SulphurDioxideDensityReference);
        ReferenceList.Add(PM25DensityReference);
        ReferenceList.Add(PM10DensityReference);
        ReferenceList.Add(VOCDensityReference);
        ReferenceList.Add(StatusActiveReference);
        ReferenceList.Add(StatusFaultReference);
        ReferenceList.Add(StatusTamperedReference);
        ReferenceList.Add(StatusLowBatteryReference);
    }

    public override Accessory GetAccessoryData()
    {
        // Only AirQuality gates the result. With AirQuality set and all ten optional references
        // unset, an accessory is still returned, and its service lists all eleven references.
        if (!AirQualityReference.IsSet())
            return null;

        // A null from the base stops here as well, before any service is created.
        var result = base.GetAccessoryData();
        if (result == null)
            return null;

        // The list is passed as a whole, so the service's characteristics are whatever
        // ReferenceList holds at the time of the call.
        var service = new HAPService("8D", 0x8, ReferenceList);
        result.Services.Add(service);

        return result;
    }
}
