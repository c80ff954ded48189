/*
 * Exposes a water heater management cluster as node values and commands. SetAttributeCore converts
 * each reported attribute to its typed property. Derived properties split the heat-source bitmaps
 * into readable text and one bool per heat source, and these are re-announced whenever the bitmap
 * changes. Through the Supports flags, FeatureMap decides whether tank volume, estimated heat and
 * tank percentage are shown. Boost and CancelBoost send device commands, and HandleEvent accepts
 * the two boost events and rejects any other event id.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Bitmaps.WaterHeaterManagement;
using RenriLia.Matter.Models.Commands.WaterHeaterManagement;
using RenriLia.Matter.Models.Enums.WaterHeaterManagement;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json.Linq;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Application.EnergyManagement;

[Serializable]
public class WaterHeaterManagementCluster : ClusterBase
{
    #region Private members

    /// <summary>
    /// FeatureMap bits: EM gates the tank volume and estimated heat properties, and TP gates tank
    /// percentage, through the Supports properties below.
    /// </summary>
    [Flags]
    private enum Features
    {
        [Description("Energy Management")]
        EM = 0x1,

        [Description("Tank Percent")]
        TP = 0x2,
    }

    private enum AttributeId
    {
        HeaterTypes = 0x0000,
        HeatDemand = 0x0001,
        TankVolume = 0x0002,
        EstimatedHeatRequired = 0x0003,
        TankPercentage = 0x0004,
        BoostState = 0x0005,
    }

    /// <summary>
    /// HandleEvent accepts both of these ids; any other id throws there.
    /// </summary>
    private enum EventId
    {
        BoostStarted = 0x0000,
        BoostEnded = 0x00001,
    }

    /// <summary>
    /// Cast through int from FeatureMap, so unnamed bits stay in the value.
    /// </summary>
    private Features SupportedFeatures => (Features)(int)FeatureMap;

    #endregion

    public WaterHeaterManagementCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.WaterHeaterManagement, "Water Heater Management", attributeValueObjects)
    {
    }

    public WaterHeaterManagementCluster()
    {
    }

    #region Cluster Revisions

    [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision { get; } = 2;

    #endregion

    #region Settings and Info

    [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
    public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

    [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
    public override ClusterType ClusterType => ClusterType.Application;

    /// <summary>
    /// Hidden helper that TankVolume and EstimatedHeatRequired read by name through
    /// FilterPropertyName.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool SupportsEnergyManagement => SupportedFeatures.HasFlag(Features.EM);

    /// <summary>
    /// Read by name by the TankPercentage filter.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool SupportsTankPercent => SupportedFeatures.HasFlag(Features.TP);

    /// <summary>
    /// The setter also raises a change for HeaterTypesText, which is derived from this bitmap and
    /// has no setter of its own.
    /// </summary>
    [NodeSetting(DisplayName = "Heater Types", ReadOnly = true, Hidden = true, Description = "Heat sources the water heater can call on for heating")]
    public WaterHeaterHeatSourceBitmap HeaterTypes { get; set { field = value; OnPropertyChanged(nameof(HeaterTypesText)); OnPropertyChanged(); } }

    [NodeSetting(DisplayName = "Heater Types", ReadOnly = true, Description = "Heat sources the water heater can call on for heating")]
    public string HeaterTypesText => EnumHelper.GetFlagsDescriptionsString(HeaterTypes);

    /// <summary>
    /// The setter raises changes for all five per-source bools before its own, since each one is
    /// computed from this bitmap.
    /// </summary>
    [NodeValue(DisplayName = "Heat Demand", ReadOnly = true, Hidden = true, Description = "Heat sources that are currently heating water")]
    public WaterHeaterHeatSourceBitmap HeatDemand { get; set { field = value; OnPropertyChanged(nameof(IsImmersionElement1Active)); OnPropertyChanged(nameof(IsImmersionElement2Active)); OnPropertyChanged(nameof(IsHeatPumpActive)); OnPropertyChanged(nameof(IsBoilerActive)); OnPropertyChanged(nameof(IsOtherHeatSourceActive)); OnPropertyChanged(); } }

    /// <summary>
    /// Each bool tests one bit: a HeatDemand holding both HeatPump and Boiler makes those two true
    /// and the other three false.
    /// </summary>
    [NodeValue(DisplayName = "Heat Demand: Immersion Element 1", ReadOnly = true, Description = "Immersion element 1 is currently heating water", Template = "Running")]
    public bool IsImmersionElement1Active => HeatDemand.HasFlag(WaterHeaterHeatSourceBitmap.ImmersionElement1);

    [NodeValue(DisplayName = "Heat Demand: Immersion Element 2", ReadOnly = true, Description = "Immersion element 2 is currently heating water", Template = "Running")]
    public bool IsImmersionElement2Active => HeatDemand.HasFlag(WaterHeaterHeatSourceBitmap.ImmersionElement2);

    [NodeValue(DisplayName = "Heat Demand: Heat Pump", ReadOnly = true, Description = "The heat pump is currently heating water", Template = "Running")]
    public bool IsHeatPumpActive => HeatDemand.HasFlag(WaterHeaterHeatSourceBitmap.HeatPump);

    [NodeValue(DisplayName = "Heat Demand: Boiler", ReadOnly = true, Description = "The boiler is currently heating water", Template = "Running")]
    public bool IsBoilerActive => HeatDemand.HasFlag(WaterHeaterHeatSourceBitmap.Boiler);

    [NodeValue(DisplayName = "Heat Demand: Other", ReadOnly = true, Description = "Another heat source is currently heating water", Template = "Running")]
    public bool IsOtherHeatSourceActive => HeatDemand.HasFlag(WaterHeaterHeatSourceBitmap.Other);

    [NodeSetting(DisplayName = "Tank Volume (L)", ReadOnly = true, Description = "Volume of water the hot water tank can hold, in litres", FilterPropertyName = "SupportsEnergyManagement", FilterPropertyValue = true)]
    public ushort TankVolume { get; set { field = value; OnPropertyChanged(); } } = 0;

    /// <summary>
    /// Only the scaled form of this private raw value is shown, and the setter announces the scaled
    /// property too.
    /// </summary>
    private long EstimatedHeatRequiredRaw { get; set { field = value; OnPropertyChanged(nameof(EstimatedHeatRequired)); OnPropertyChanged(); } } = 0;

    [NodeValue(DisplayName = "Estimated Heat Required", ReadOnly = true, Description = "Estimated heat energy needed to raise the water to the target setpoint, in Watt-hours (Wh)", FilterPropertyName = "SupportsEnergyManagement", FilterPropertyValue = true, Template = "Energy [Wh]")]
    public double EstimatedHeatRequired => EstimatedHeatRequiredRaw / 1000.0;

    [NodeValue(DisplayName = "Tank Percentage", ReadOnly = true, Description = "Approximate level of hot water stored in the tank", FilterPropertyName = "SupportsTankPercent", FilterPropertyValue = true, Template = "Percent [%]")]
    public byte TankPercentage { get; set { field = value; OnPropertyChanged(); } }

    /// <summary>
    /// Created with the BoostStateEnum type; attribute reports only change its Mode.
    /// </summary>
    [NodeValue(DisplayName = "Boost State", ReadOnly = true, Description = "Indicates whether a boost is currently active")]
    public BOSEnum BoostState { get; set { field = value; OnPropertyChanged(); } } = new(typeof(BoostStateEnum));

    /// <summary>
    /// Wraps the three arguments in a boost payload and sends it under the command name Boost; the
    /// duration in seconds is passed unchanged.
    /// </summary>
    [NodeFunction(DisplayName = "Boost", Description = "Starts a boost, heating the water for the requested duration")]
    public void Boost(uint durationSeconds, bool oneShot, bool emergencyBoost)
    {
        var command = new BoostCommand(new WaterHeaterBoostInfoPayload
        {
            Duration = durationSeconds,
            OneShot = oneShot,
            EmergencyBoost = emergencyBoost,
        });

        SendDeviceCommand(nameof(Boost), command);
    }

    [NodeFunction(DisplayName = "Cancel Boost", Description = "Cancels a boost that is currently running")]
    public void CancelBoost()
    {
        // Sent under its own method name with no payload.
        SendDeviceCommand(nameof(CancelBoost));
    }
    #endregion

    #region Base Class overrides

    /// <summary>
    /// Each case converts the raw value to the property's width; Convert.ToByte and ToUInt16 throw
    /// OverflowException for values that don't fit and treat null as 0.
    /// </summary>
    protected override void SetAttributeCore(uint attributeId, object? value)
    {
        switch ((AttributeId)attributeId)
        {
            case AttributeId.HeaterTypes:

                HeaterTypes = (WaterHeaterHeatSourceBitmap)Convert.ToByte(value);

                break;

            case AttributeId.HeatDemand:

                HeatDemand = (WaterHeaterHeatSourceBitmap)Convert.ToByte(value);
                // The HeatDemand setter has already raised these; each derived flag is also forced
                // here.
                ForcePropertyChange(nameof(IsImmersionElement1Active));
                ForcePropertyChange(nameof(IsImmersionElement2Active));
                ForcePropertyChange(nameof(IsHeatPumpActive));
                ForcePropertyChange(nameof(IsBoilerActive));
                ForcePropertyChange(nameof(IsOtherHeatSourceActive));
                break;

            case AttributeId.TankVolume:

                TankVolume = Convert.ToUInt16(value);

                break;

            case AttributeId.EstimatedHeatRequired:

                // Stored raw; the division to Wh happens in EstimatedHeatRequired when it is read.
                EstimatedHeatRequiredRaw = Convert.ToInt64(value);

                break;

            case AttributeId.TankPercentage:

                TankPercentage = Convert.ToByte(value);

                break;

            case AttributeId.BoostState:

                // Mode is changed on the existing BOSEnum, so the BoostState setter never runs and
                // the change must be forced.
                BoostState.Mode = Convert.ToInt32(value);
                ForcePropertyChange(nameof(BoostState));
                break;

            default:
                throw new MatterUnknownAttributeException(
                    $"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
        }
    }

    /// <summary>
    /// Dispatches a cluster event by id; the two known ids return normally and any other id throws.
    /// </summary>
    public override void HandleEvent(uint eventId, JToken data)
    {
        switch ((EventId)eventId)
        {
            case EventId.BoostStarted:

                var boostStarted = data.To<Models.Events.WaterHeaterManagement.BoostStartedEvent>();

                break;

            case EventId.BoostEnded:

                // no data, so no need to parse past the event ID
                break;

            default:
                // Unknown events propagate to the caller as an exception instead of being dropped
                // silently.
                throw new MatterUnknownClusterEventException(
                    $"Received unimplemented Matter event (event ID: {eventId}).");
        }
    }

    #endregion
}
