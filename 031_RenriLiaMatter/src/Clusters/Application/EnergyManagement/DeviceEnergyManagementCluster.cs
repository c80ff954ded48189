/*
 * Mirrors a device's energy management state as bindable properties and turns user actions into
 * device commands. Attribute reports come in through SetAttributeCore, which maps each numeric id
 * onto the matching property. Each setter then raises a change notification, so the node UI sees
 * the update. Commands go the other way: each public request method builds a command model and
 * hands it to SendDeviceCommand under the method's own name. Where needed, the method first
 * converts watts or relative minutes into the device's units. Events come in through HandleEvent,
 * where an unknown id throws.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Commands.DeviceEnergyManagement;
using RenriLia.Matter.Models.Enums.DeviceEnergyManagement;
using RenriLia.Matter.Models.Events.DeviceEnergyManagement;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.DeviceEnergyManagement;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Application.EnergyManagement;

[Serializable()]
public class DeviceEnergyManagementCluster : ClusterBase
{
    // --- Attibute holders ---
    private ESATypeEnum esaType;
    private bool esaCanGenerate;
    /// <summary>
    /// SetAttributeCore changes this instance's Mode in place, so the BOSEnum over ESAStateEnum
    /// created here is the one shown unless the ESAState setter replaces it.
    /// </summary>
    private BOSEnum esaState = new BOSEnum(typeof(ESAStateEnum));

    /// <summary>
    /// Raw reported values; the public AbsMinPower and AbsMaxPower properties divide them by 1000
    /// for display.
    /// </summary>
    private long absMinPower;
    private long absMaxPower;

    /// <summary>
    /// Null until the device reports a structure, and set back to null when a report carries no
    /// value.
    /// </summary>
    private PowerAdjustCapabilityStruct? powerAdjustmentCapability;
    private ForecastStruct? forecast;
    private OptOutStateEnum optOutState;

    /// <summary>
    /// Reads the base FeatureMap bits as Features flags, so a FeatureMap of 0x9 reads as PA | STA.
    /// </summary>
    private Features SupportedFeatures => (Features)FeatureMap;

    public DeviceEnergyManagementCluster(List<AttributeValueObject> attributeValueObjects) : base((ClusterId)152, "Device Energy Management", attributeValueObjects)
    {
    }

    public DeviceEnergyManagementCluster() : base()
    {
    }

    // --- Attributes ---
    [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision => 4;

    /// <summary>
    /// Built from SupportedFeatures on every read, so it follows whatever FeatureMap currently
    /// holds.
    /// </summary>
    [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
    public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

    [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
    public override ClusterType ClusterType => ClusterType.Application;


    [NodeSetting(DisplayName = "ESA Type", ReadOnly = true)]
    public ESATypeEnum ESAType
    {
        get => esaType;
        set
        {
            esaType = value;
            OnPropertyChanged(nameof(ESAType));
        }
    }


    [NodeSetting(DisplayName = "ESA Can Generate", ReadOnly = true)]
    public bool ESACanGenerate
    {
        get => esaCanGenerate;
        set
        {
            esaCanGenerate = value;
            OnPropertyChanged(nameof(ESACanGenerate));
        }
    }


    [NodeValue(DisplayName = "ESA State", ReadOnly = true)]
    public BOSEnum ESAState
    {
        get => esaState;
        set
        {
            esaState = value;
            OnPropertyChanged(nameof(ESAState));
        }
    }

    /// <summary>
    /// The setter raises change for both the raw value and AbsMinPower, because AbsMinPower is
    /// computed and has no setter to notify on its own.
    /// </summary>
    private long AbsMinPowerRaw
    {
         get => absMinPower;
         set
         {
             absMinPower = value;
             OnPropertyChanged(nameof(AbsMinPower));
             OnPropertyChanged(nameof(AbsMinPowerRaw));
         }
     }

    /// <summary>
    /// Raw value divided by 1000, so a raw report of 2500 shows as 2.5.
    /// </summary>
    [NodeSetting(DisplayName = "Abs Min Power", ReadOnly = true, Description = "Minimum power the device can consume or generate, in Watts (W).")]
     public double AbsMinPower => AbsMinPowerRaw / 1000.0;

    /// <summary>
    /// Same pattern as AbsMinPowerRaw: one write notifies both the raw and the derived property.
    /// </summary>
    private long AbsMaxPowerRaw
    {
         get => absMaxPower;
         set
         {
             absMaxPower = value;
             OnPropertyChanged(nameof(AbsMaxPower));
             OnPropertyChanged(nameof(AbsMaxPowerRaw));
         }
     }

    [NodeSetting(DisplayName = "Abs Max Power", ReadOnly = true, Description = "Maximum power the device can consume or generate, in Watts (W).")]
     public double AbsMaxPower => AbsMaxPowerRaw / 1000.0;

    [NodeSetting(DisplayName = "Power Adjustment Capability", ReadOnly = true)]
    public PowerAdjustCapabilityStruct? PowerAdjustmentCapability
    {
        get => powerAdjustmentCapability;
        set
        {
            powerAdjustmentCapability = value;
            OnPropertyChanged(nameof(PowerAdjustmentCapability));
        }
    }

    [NodeSetting(DisplayName = "Forecast", ReadOnly = true)]
    public ForecastStruct? Forecast
    {
        get => forecast;
        set
        {
            forecast = value;
            OnPropertyChanged(nameof(Forecast));
        }
    }

    [NodeSetting(DisplayName = "Opt Out State", ReadOnly = true)]
    public OptOutStateEnum OptOutState
    {
        get => optOutState;
        set
        {
            optOutState = value;
            OnPropertyChanged(nameof(OptOutState));
        }
    }

    // --- Commands ---
    [NodeFunction(DisplayName = "Power Adjust Request")]
    public void PowerAdjustRequest(double powerWatts, uint durationSeconds, AdjustmentCauseEnum adjustmentCause)
    {
        // Convert Watts (W) to milliwatts (mW) before sending to device
        PowerAdjustmentRequestCommand command = new((long)Math.Round(powerWatts * 1000), durationSeconds, adjustmentCause);
        // The watts value was scaled by 1000 and rounded, so 1.5 W is sent as 1500. The command
        // name comes from nameof, so renaming this method changes the name sent to the device.
        SendDeviceCommand(nameof(PowerAdjustRequest), command);
    }

    [NodeFunction(DisplayName = "Cancel Power Adjust Request")]
    public void CancelPowerAdjustRequest()
    {
        // Commands without fields are sent with a null payload; CancelRequest and ResumeRequest do
        // the same.
        SendDeviceCommand(nameof(CancelPowerAdjustRequest), null);
    }

    [NodeFunction(DisplayName = "Start Time Adjust Request")]
    public void StartTimeAdjustRequest(uint startInMinutes, AdjustmentCauseEnum cause)
    {
        // Convert "Starts in X minutes" to an absolute epoch-seconds timestamp for the device.
        DateTime startsAt = DateTime.UtcNow.AddMinutes(startInMinutes);
        // The start time is fixed from UtcNow at the moment of the call. For example,
        // startInMinutes 10 at 12:00 UTC gives 12:10 UTC, which MatterTimestampHelper turns into
        // epoch seconds.
        StartTimeAdjustRequestCommand command = new(MatterTimestampHelper.ToEpochSeconds(startsAt), cause);
        SendDeviceCommand(nameof(StartTimeAdjustRequest), command);
    }

    [NodeFunction(DisplayName = "Pause Request")]
    public void PauseRequest(uint durationSeconds, AdjustmentCauseEnum cause)
    {
        PauseRequestCommand command = new(durationSeconds, cause);
        SendDeviceCommand(nameof(PauseRequest), command);
    }

    [NodeFunction(DisplayName = "Modify Forecast Request", Hidden = true)]
    public void ModifyForecastRequest(uint forecastID, List<SlotAdjustmentStruct> slotAdjustments, AdjustmentCauseEnum cause)
    {
        // The slot adjustment list is passed to the command as given, with no checks here.
        ModifyForecastRequestCommand command = new(forecastID, slotAdjustments, cause);
        SendDeviceCommand(nameof(ModifyForecastRequest), command);
    }

    [NodeFunction(DisplayName = "Request Constraint Based Forecast", Hidden = true)]
    public void RequestConstraintBasedForecast(List<ConstraintsStruct> constraints, AdjustmentCauseEnum cause)
    {
        // The constraint list is handed over unchanged, like the slot list in
        // ModifyForecastRequest.
        RequestConstraintBasedForecastCommand command = new(constraints, cause);
        SendDeviceCommand(nameof(RequestConstraintBasedForecast), command);
    }

    [NodeFunction(DisplayName = "Cancel Request")]
    public void CancelRequest()
    {
        SendDeviceCommand(nameof(CancelRequest), null);
    }

    [NodeFunction(DisplayName = "Resume Request")]
    public void ResumeRequest()
    {
        SendDeviceCommand(nameof(ResumeRequest), null);
    }

    #region Attributes and Events

    /// <summary>
    /// Bit values matched against FeatureMap; the Description texts are what FeaturesString shows.
    /// </summary>
    [Flags()]
    private enum Features
    {
        [Description("Power Adjustment")]
        PA = 0x1,
        [Description("Power Forecast Reporting")]
        PFR = 0x2,
        [Description("State Forecast Reporting")]
        SFR = 0x4,
        [Description("Start Time Adjustment")]
        STA = 0x8,
        [Description("Pausable")]
        PAU = 0x10,
        [Description("Forecast Adjustment")]
        FA = 0x20,
        [Description("Constraint Based Adjustment")]
        CON = 0x40,
    }

    /// <summary>
    /// Members take the implicit values 0 to 7 in declaration order, and those values are compared
    /// with incoming attribute ids, so reordering or inserting members would route reports to the
    /// wrong property.
    /// </summary>
    private enum AttributeId
    {
        ESAType,
        ESACanGenerate,
        ESAState,
        AbsMinPower,
        AbsMaxPower,
        PowerAdjustmentCapability,
        Forecast,
        OptOutState,
    }

    /// <summary>
    /// Converts the loosely typed report value for each id and assigns it through the property
    /// setters, so every case below raises its own notification.
    /// </summary>
    protected override void SetAttributeCore(uint attributeId, object? value)
    {
        switch ((AttributeId)attributeId)
        {
            case AttributeId.ESAType:
                // Convert.ToByte turns a null value into 0 and throws OverflowException for values
                // above 255. The same holds for OptOutState.
                ESAType = (ESATypeEnum)Convert.ToByte(value);
                break;
            case AttributeId.ESACanGenerate:
                ESACanGenerate = Convert.ToBoolean(value);
                break;
            case AttributeId.ESAState:
                // Only Mode is changed, not the ESAState property itself, so the setter's
                // notification never fires. The next line raises it explicitly.
                ESAState.Mode = Convert.ToInt32(value);
                ForcePropertyChange(nameof(ESAState));
                break;
            case AttributeId.AbsMinPower:
                // Convert.ToInt64 accepts any numeric token value, and a null value becomes 0.
                AbsMinPowerRaw = Convert.ToInt64(value);
                break;
            case AttributeId.AbsMaxPower:
                AbsMaxPowerRaw = Convert.ToInt64(value);
                break;
            case AttributeId.PowerAdjustmentCapability:
                // A non-null value must be a JObject; any other token type makes the cast throw
                // InvalidCastException.
                PowerAdjustmentCapability = value is null ? null : new PowerAdjustCapabilityStruct((JObject)value);
                break;
            case AttributeId.Forecast:
                Forecast = value is null ? null : new ForecastStruct((JObject)value);
                break;
            case AttributeId.OptOutState:
                OptOutState = (OptOutStateEnum)Convert.ToByte(value);
                break;
            default:
                // Ids beyond the enum, such as 8, reach this branch and throw instead of being
                // ignored.
                throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
        }
    }

    /// <summary>
    /// Implicit values 0 to 3 in declaration order are matched against incoming event ids.
    /// </summary>
    private enum EventId
    {
        PowerAdjustStart,
        PowerAdjustEnd,
        Paused,
        Resumed,
    }

    public override void HandleEvent(uint eventId, JToken data)
    {
        switch ((EventId)eventId)
        {
            // These two events change no state here.
            case EventId.PowerAdjustStart:
            case EventId.Paused:
                break;
            case EventId.PowerAdjustEnd:
                data.To<PowerAdjustEndEvent>();
                break;
            case EventId.Resumed:
                data.To<ResumedEvent>();
                break;
            default:
                // Any event id above 3 throws, so the caller sees unsupported events as
                // exceptions.
                throw new MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");
        }
    }

    #endregion
}
