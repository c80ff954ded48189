/*
 * Represents a light bulb as a node with an on/off characteristic plus optional brightness, hue,
 * saturation and colour temperature, each exposed as a node setting. OnCreate creates and numbers
 * the five references. OnStartAsync appends them to ReferenceList, and GetAccessoryData emits one
 * HAPService over that list once the On reference holds a value.
 */
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using ZalraNor.Devices.Base;
using ZalraNor.HAP;
using ZalraNor.HAP.Service;
using ZalraNor.References;

namespace ZalraNor.Devices;

/// <summary>
/// Represents a Light Bulb.
/// </summary>
[Serializable]
[NodeInfo(DisplayName = "Light Bulb", Icon = "LightBulb.svg",
    Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
public class LightBulb : HAPDevice
{
    /// <summary>
    /// Only _onReference is required for the accessory to be produced. The other four fields are
    /// optional lighting controls.
    /// </summary>
    private On _onReference;
    private Brightness _brightnessReference;
    private Hue _hueReference;
    private Saturation _saturationReference;
    private ColorTemperature _colorTemperatureReference;

    /// <summary>
    /// On <see cref="NodeSettingAttribute"/>
    /// </summary>
    [NodeSetting(DisplayName = "On", Category = "	Required",
        Description = "This characteristic represents the states for on and off.")]
    public On OnReference
    {
        get => _onReference;
        set
        {
            _onReference = value;
            // The notification names the property by literal string, so the two must stay in step
            // if either is renamed.
            OnPropertyChanged("OnReference");
        }
    }

    /// <summary>
    /// Brightness <see cref="NodeSettingAttribute"/>
    /// </summary>
    [NodeSetting(DisplayName = "Brightness", Category = "Optional",
        Description =
            "This characteristic describes a perceived level of brightness, e.g. for lighting, and can be used for backlights or color. The value is expressed as a percentage(%) of the maximum level of supported brightness. Minimum value is 0, maximum value is 100.")]
    public Brightness BrightnessReference
    {
        get => _brightnessReference;
        set
        {
            _brightnessReference = value;
            OnPropertyChanged("BrightnessReference");
        }
    }

    /// <summary>
    /// Hue <see cref="NodeSettingAttribute"/>
    /// </summary>
    [NodeSetting(DisplayName = "Hue", Category = "Optional",
        Description = "This characteristic describes hue or color. Minimum value is 0, maximum value is 360.")]
    public Hue HueReference
    {
        get => _hueReference;
        set
        {
            _hueReference = value;
            OnPropertyChanged("HueReference");
        }
    }

    /// <summary>
    /// Saturation <see cref="NodeSettingAttribute"/>
    /// </summary>
    [NodeSetting(DisplayName = "Saturation", Category = "Optional",
        Description = "This characteristic describes color saturation. Minimum value is 0, maximum value is 100.")]
    public Saturation SaturationReference
    {
        get => _saturationReference;
        set
        {
            _saturationReference = value;
            OnPropertyChanged("SaturationReference");
        }
    }

    /// <summary>
    /// Color Temperature <see cref="NodeSettingAttribute"/>
    /// </summary>
    [NodeSetting(DisplayName = "Color Temperature", Category = "Optional",
        Description =
            "This characteristic describes color temperature which is represented in reciprocal megaKelvin (MK-1) or mirek scale. (M = 1, 000, 000 / K where M is the desired mirek value and K is temperature in Kelvin). If this characteristic is used, Hue and Saturation characteristics must not be included. This characteristic must not be used for lamps which support color. Minimum value is 50, maximum value is 400.")]
    public ColorTemperature ColorTemperatureReference
    {
        // The value is in mirek, per the formula in the description above. For example, 2,500 K
        // gives 1,000,000 / 2,500 = 400, the top of the stated range, and 20,000 K gives 50, the
        // bottom.
        get => _colorTemperatureReference;
        set
        {
            _colorTemperatureReference = value;
            OnPropertyChanged("ColorTemperatureReference");
        }
    }

    /// <summary>
    /// New-node constructor. The references are null until OnCreate runs.
    /// </summary>
    public LightBulb()
    {
    }

    /// <summary>
    /// Restores a serialized bulb through the base constructor only.
    /// </summary>
    public LightBulb(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <inheritdoc />
    protected override void OnCreate()
    {
        // Base creation runs first, then each reference is built before its Iid is written.
        base.OnCreate();
        OnReference = new On();
        BrightnessReference = new Brightness();
        HueReference = new Hue();
        SaturationReference = new Saturation();
        ColorTemperatureReference = new ColorTemperature();
        // Iids 9 to 13 follow the declaration order: On, Brightness, Hue, Saturation,
        // ColorTemperature.
        OnReference.Iid = 9;
        BrightnessReference.Iid = 10;
        HueReference.Iid = 11;
        SaturationReference.Iid = 12;
        ColorTemperatureReference.Iid = 13;
    }

    /// <inheritdoc />
    protected override async Task OnStartAsync()
    {
        // After the base start, all five references are appended in Iid order, including any
        // optional ones that are unset.
        await base.OnStartAsync();
        ReferenceList.Add(OnReference);
        ReferenceList.Add(BrightnessReference);
        ReferenceList.Add(HueReference);
        ReferenceList.Add(SaturationReference);
        ReferenceList.Add(ColorTemperatureReference);
    }

    /// <inheritdoc />
    public override Accessory? GetAccessoryData()
    {
        // Only the On reference is required. Brightness or colour values alone do not make the
        // bulb publishable.
        if (OnReference.IsSet() == false)
        {
            return null;
        }

        // A null base accessory short-circuits to null.
        var accessory = base.GetAccessoryData();
        if (accessory == null)
        {
            return null;
        }

        // One service is built from the complete ReferenceList and attached to the base accessory.
        var service = new HAPService("43", 8, ReferenceList);
        accessory.Services.Add(service);

        return accessory;
    }
}
