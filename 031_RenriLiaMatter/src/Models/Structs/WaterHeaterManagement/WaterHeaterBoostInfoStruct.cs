/*
 * Holds one water heater boost request read from JSON, mapping attributes 0 to 5 to duration,
 * one-shot flag, emergency flag, temporary setpoint, target percentage and target reheat. Most
 * values go through Convert. The setpoint is instead passed as a 64-bit integer to
 * TypeHelper.ConvertFromTemperature and stored as a float. Duration and target percentage form the
 * summary, so their setters also raise a change notice for Summary.
 */
using System.ComponentModel;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.WaterHeaterManagement;

[Serializable]
public class WaterHeaterBoostInfoStruct : StructBase
{
    private uint _mDuration;
    private bool _mOneShot;
    private bool _mEmergencyBoost;
    private float _mTemporarySetpoint;
    private byte _mTargetPercentage;
    private byte _mTargetReheat;

    public WaterHeaterBoostInfoStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public WaterHeaterBoostInfoStruct()
    {
    }

    public WaterHeaterBoostInfoStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
        : base(info, ctxt)
    {
    }

    /// <summary>
    /// A duration of 3600 and a percentage of 50 give "3600 s / 50 %". The text is never empty, so
    /// the type name is never shown.
    /// </summary>
    protected override string? Summary => $"{Duration} s / {TargetPercentage} %";

    [NodeSetting(DisplayName = "Duration", ReadOnly = true)]
    public uint Duration
    {
        get => _mDuration;
        set
        {
            _mDuration = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(Duration));
        }
    }

    [NodeSetting(DisplayName = "One Shot", ReadOnly = true)]
    public bool OneShot
    {
        get => _mOneShot;
        set
        {
            _mOneShot = value;
            OnPropertyChanged(nameof(OneShot));
        }
    }

    [NodeSetting(DisplayName = "Emergency Boost", ReadOnly = true)]
    public bool EmergencyBoost
    {
        get => _mEmergencyBoost;
        set
        {
            _mEmergencyBoost = value;
            OnPropertyChanged(nameof(EmergencyBoost));
        }
    }

    [NodeSetting(DisplayName = "Temporary Setpoint", ReadOnly = true)]
    public float TemporarySetpoint
    {
        get => _mTemporarySetpoint;
        set
        {
            _mTemporarySetpoint = value;
            OnPropertyChanged(nameof(TemporarySetpoint));
        }
    }

    [NodeSetting(DisplayName = "Target Percentage", ReadOnly = true)]
    public byte TargetPercentage
    {
        get => _mTargetPercentage;
        set
        {
            _mTargetPercentage = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(TargetPercentage));
        }
    }

    [NodeSetting(DisplayName = "Target Reheat", ReadOnly = true)]
    public byte TargetReheat
    {
        get => _mTargetReheat;
        set
        {
            _mTargetReheat = value;
            OnPropertyChanged(nameof(TargetReheat));
        }
    }

    protected override void SetAttribute(uint attributeId, object value)
    {
        switch ((AttributeId)attributeId)
        {
            case AttributeId.Duration:
                // Durations below zero or above the unsigned 32-bit range throw and are logged.
                Duration = Convert.ToUInt32(value);
                break;
            case AttributeId.OneShot:
                // Convert.ToBoolean takes JSON booleans directly and turns any nonzero number into
                // true.
                OneShot = Convert.ToBoolean(value);
                break;
            case AttributeId.EmergencyBoost:
                EmergencyBoost = Convert.ToBoolean(value);
                break;
            case AttributeId.TemporarySetpoint:
                // The cast unboxes, so it works only when the parsed value is a 64-bit integer,
                // which is how Json.NET reads whole JSON numbers. A number with a fraction or a
                // null throws here and is logged by ParseAttributes.
                TemporarySetpoint = (float)TypeHelper.ConvertFromTemperature((long)value)!;
                break;
            case AttributeId.TargetPercentage:
                // Convert.ToByte rejects values above 255, so a percentage of 300 throws and is
                // logged rather than wrapping.
                TargetPercentage = Convert.ToByte(value);
                break;
            case AttributeId.TargetReheat:
                TargetReheat = Convert.ToByte(value);
                break;
        }
    }

    private enum AttributeId
    {
        Duration = 0,
        OneShot = 1,
        EmergencyBoost = 2,
        TemporarySetpoint = 3,
        TargetPercentage = 4,
        TargetReheat = 5
    }
}
