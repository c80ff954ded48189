/*
 * Exposes a microphone as a node with a required mute characteristic and an optional volume, both
 * editable as node settings. OnCreate creates and numbers the two references, OnStartAsync appends
 * them to ReferenceList, and GetAccessoryData returns the base accessory with one HAPService built
 * from that list once Mute holds a value.
 */
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using ZalraNor.Devices.Base;
using ZalraNor.HAP;
using ZalraNor.HAP.Service;
using ZalraNor.References;

namespace ZalraNor.Devices;

/// <summary>
/// Represents a Microphone accessory.
/// </summary>
[Serializable]
[NodeInfo(DisplayName = "Microphone", Icon = "Microphone.svg",
    Parents = "ZalraNor.Endpoints, ZalraNor; ZalraNor.EndpointsFolder, ZalraNor")]
public class Microphone : HAPDevice
{
    /// <summary>
    /// Mute is the required reference; Volume is optional.
    /// </summary>
    private Mute _muteReference;
    private Volume _volumeReference;

    /// <summary>
    /// Mute <see cref="NodeSettingAttribute"/>
    /// </summary>
    [NodeSetting(DisplayName = "Mute", Category = "	Required",
        Description =
            "A Mute characteristic allows the control of audio input accessory. Meaning of values:\r\nfalse - Mute is Off\r\ntrue - Mute is On")]
    public Mute MuteReference
    {
        get => _muteReference;
        set
        {
            _muteReference = value;
            // The notification uses the property name as a literal string.
            OnPropertyChanged("MuteReference");
        }
    }

    /// <summary>
    /// Volume <see cref="NodeSettingAttribute"/>
    /// </summary>
    [NodeSetting(DisplayName = "Volume", Category = "Optional",
        Description =
            "A Volume characteristic allows the control of input or output volume of an audio input or output accessory respectively. The value of this characteristic indicates the percentage of the maximum volume supported by the service. Minimum value is 0, maximum value is 100.")]
    public Volume VolumeReference
    {
        get => _volumeReference;
        set
        {
            _volumeReference = value;
            OnPropertyChanged("VolumeReference");
        }
    }

    /// <summary>
    /// New microphone node. The references are filled in by OnCreate.
    /// </summary>
    public Microphone()
    {
    }

    /// <summary>
    /// Deserialization path that only calls the base constructor.
    /// </summary>
    public Microphone(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <inheritdoc />
    protected override void OnCreate()
    {
        base.OnCreate();
        MuteReference = new Mute();
        VolumeReference = new Volume();
        // Mute gets Iid 9 and Volume gets 10, matching the append order below.
        MuteReference.Iid = 9;
        VolumeReference.Iid = 10;
    }

    /// <inheritdoc />
    protected override async Task OnStartAsync()
    {
        await base.OnStartAsync();
        // Volume is appended even if it was never set.
        ReferenceList.Add(MuteReference);
        ReferenceList.Add(VolumeReference);
    }

    /// <inheritdoc />
    public override Accessory? GetAccessoryData()
    {
        // Only Mute is required, so a set Volume alone does not produce an accessory.
        if (MuteReference.IsSet() == false)
        {
            return null;
        }

        var accessory = base.GetAccessoryData();
        if (accessory == null)
        {
            return null;
        }

        // The single service holds the full ReferenceList and is added to the base accessory.
        var service = new HAPService("112", 8, ReferenceList);
        accessory.Services.Add(service);

        return accessory;
    }
}
