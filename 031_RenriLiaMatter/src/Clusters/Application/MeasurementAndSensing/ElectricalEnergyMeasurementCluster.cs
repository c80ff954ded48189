/*
 * Keeps a local copy of a Matter Electrical Energy Measurement cluster and shows it as node
 * settings and node values. Attribute reports come in through SetAttributeCore, which parses each
 * JObject into a measurement struct. Energy events come in through HandleEvent, which writes
 * through the same property setters, so both paths raise the same change notifications. The
 * inherited FeatureMap is cast to a flags enum, and the resulting Supports* properties are named
 * as filters on the settings and values, so each one is shown only when its matching feature pair
 * is present.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json.Linq;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Events.ElectricalEnergyMeasurement;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.ElectricalEnergyMeasurement;
using RenriLia.Matter.Models.Structs.Measurement;
using BOSCommon.Node.Attributes;
using BOSCommon.Drivers.Matter;

namespace RenriLia.Matter.Clusters.Application.MeasurementAndSensing
{
    [Serializable]
    public class ElectricalEnergyMeasurementCluster : ClusterBase
    {
        /// <summary>
        /// These values are the wire IDs that SetAttributeCore switches on. Casting an unknown uint
        /// to this enum does not fail; it simply matches no case and falls through to the default
        /// branch.
        /// </summary>
        private enum AttributeId { Accuracy = 0x0000, CumulativeEnergyImported = 0x0001, CumulativeEnergyExported = 0x0002, PeriodicEnergyImported = 0x0003, PeriodicEnergyExported = 0x0004, CumulativeEnergyReset = 0x0005 }

        private enum EventId { CumulativeEnergyMeasured = 0x0000, PeriodicEnergyMeasured = 0x0001 }

        /// <summary>
        /// Each member is one bit of the feature map, from bit 0 to bit 5. The Description texts
        /// are what FeaturesString joins for display. For example, a FeatureMap of 5 (binary 0101)
        /// decodes to IMPE and CUME.
        /// </summary>
        [Flags]
        private enum Features { [Description("Imported Energy")] IMPE = 1 << 0, [Description("Exported Energy")] EXPE = 1 << 1, [Description("Cumulative Energy")] CUME = 1 << 2, [Description("Periodic Energy")] PERE = 1 << 3, [Description("Apparent Energy")] APPE = 1 << 4, [Description("Reactive Energy")] REAE = 1 << 5 }

        /// <summary>
        /// This reinterprets the raw feature map from the base class as flags. Bits above bit 5 are
        /// kept in the value but no property here tests them.
        /// </summary>
        private Features SupportedFeatures => (Features)FeatureMap;

        public ElectricalEnergyMeasurementCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.ElectricalEnergyMeasurement, "Electrical Energy Measurement", attributeValueObjects) { }

        public ElectricalEnergyMeasurementCluster() { }

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 2;

        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;

        [NodeSetting(Hidden = true)]
        public bool SupportsImportedEnergy => SupportedFeatures.HasFlag(Features.IMPE);

        [NodeSetting(Hidden = true)]
        public bool SupportsExportedEnergy => SupportedFeatures.HasFlag(Features.EXPE);

        [NodeSetting(Hidden = true)]
        public bool SupportsCumulativeEnergy => SupportedFeatures.HasFlag(Features.CUME);

        [NodeSetting(Hidden = true)]
        public bool SupportsPeriodicEnergy => SupportedFeatures.HasFlag(Features.PERE);

        /// <summary>
        /// This is the filter for the cumulative imported setting and value. Both bits must be set,
        /// so a FeatureMap of 5 (IMPE and CUME) gives true here, while
        /// SupportsExportedAndCumulative stays false.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool SupportsImportedAndCumulative => SupportsImportedEnergy && SupportsCumulativeEnergy;

        [NodeSetting(Hidden = true)]
        public bool SupportsExportedAndCumulative => SupportsExportedEnergy && SupportsCumulativeEnergy;

        [NodeSetting(Hidden = true)]
        public bool SupportsImportedAndPeriodic => SupportsImportedEnergy && SupportsPeriodicEnergy;

        [NodeSetting(Hidden = true)]
        public bool SupportsExportedAndPeriodic => SupportsExportedEnergy && SupportsPeriodicEnergy;

        /// <summary>
        /// Unlike the other filters, this one also needs the reset attribute to be present on the
        /// device. The feature bit alone is not enough to show the reset setting.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ReportsCumulativeEnergyReset => SupportsCumulativeEnergy && HasAttribute((uint)AttributeId.CumulativeEnergyReset);

        private MeasurementAccuracyStruct accuracy;
        [NodeSetting(DisplayName = "Accuracy", ReadOnly = true, Description = "Indicates the accuracy of energy measurements. Contains measurement type, measured value accuracy, min/max measured values, and applicable measurement accuracy ranges.")]
        public MeasurementAccuracyStruct Accuracy
        {
            get => accuracy;
            // Accuracy is the only measurement setter here that raises a single notification,
            // because no derived Value property depends on it.
            set
            {
                accuracy = value;
                OnPropertyChanged(nameof(Accuracy));
            }
        }

        private EnergyMeasurementStruct cumulativeEnergyImported;
        [NodeSetting(DisplayName = "Cumulative Energy Imported", ReadOnly = true, Description = "Represents the cumulative sum of the imported electrical energy in Watt-hours (Wh).", FilterPropertyName = nameof(SupportsImportedAndCumulative), FilterPropertyValue = true)]
        public EnergyMeasurementStruct CumulativeEnergyImported
        {
            get => cumulativeEnergyImported;
            // The setter raises a change for the derived CumulativeEnergyImportedValue as well as
            // for the struct itself. Without the first call, views bound to the numeric value
            // would not refresh when the struct is replaced.
            set
            {
                cumulativeEnergyImported = value;
                OnPropertyChanged(nameof(CumulativeEnergyImportedValue));
                OnPropertyChanged(nameof(CumulativeEnergyImported));
            }
        }

        private EnergyMeasurementStruct cumulativeEnergyExported;
        [NodeSetting(DisplayName = "Cumulative Energy Exported", ReadOnly = true, Description = "Represents the cumulative sum of the exported electrical energy in Watt-hours (Wh).", FilterPropertyName = nameof(SupportsExportedAndCumulative), FilterPropertyValue = true)]
        public EnergyMeasurementStruct CumulativeEnergyExported
        {
            get => cumulativeEnergyExported;
            // As with the imported counter, the derived numeric value is notified first, then the
            // struct.
            set
            {
                cumulativeEnergyExported = value;
                OnPropertyChanged(nameof(CumulativeEnergyExportedValue));
                OnPropertyChanged(nameof(CumulativeEnergyExported));
            }
        }

        private EnergyMeasurementStruct periodicEnergyImported;
        [NodeSetting(DisplayName = "Periodic Energy Imported", ReadOnly = true, Description = "Represents the periodic sum of the imported electrical energy in Watt-hours (Wh).", FilterPropertyName = nameof(SupportsImportedAndPeriodic), FilterPropertyValue = true)]
        public EnergyMeasurementStruct PeriodicEnergyImported
        {
            get => periodicEnergyImported;
            // Both the periodic imported value and its struct are notified, in the same order as
            // the cumulative setters.
            set
            {
                periodicEnergyImported = value;
                OnPropertyChanged(nameof(PeriodicEnergyImportedValue));
                OnPropertyChanged(nameof(PeriodicEnergyImported));
            }
        }

        private EnergyMeasurementStruct periodicEnergyExported;
        [NodeSetting(DisplayName = "Periodic Energy Exported", ReadOnly = true, Description = "Represents the periodic sum of the exported electrical energy in Watt-hours (Wh).", FilterPropertyName = nameof(SupportsExportedAndPeriodic), FilterPropertyValue = true)]
        public EnergyMeasurementStruct PeriodicEnergyExported
        {
            get => periodicEnergyExported;
            // Both the periodic exported value and its struct are notified, matching the other
            // measurement setters.
            set
            {
                periodicEnergyExported = value;
                OnPropertyChanged(nameof(PeriodicEnergyExportedValue));
                OnPropertyChanged(nameof(PeriodicEnergyExported));
            }
        }

        private CumulativeEnergyResetStruct cumulativeEnergyReset;
        [NodeSetting(DisplayName = "Cumulative Energy Reset", ReadOnly = true, Description = "Indicates the most recent time when the cumulative energy counters were reset. Contains timestamp and information about what triggered the reset.", FilterPropertyName = nameof(ReportsCumulativeEnergyReset), FilterPropertyValue = true)]
        public CumulativeEnergyResetStruct CumulativeEnergyReset
        {
            get => cumulativeEnergyReset;
            // Only the struct is notified here, since no Value property reads from the reset
            // information.
            set
            {
                cumulativeEnergyReset = value;
                OnPropertyChanged(nameof(CumulativeEnergyReset));
            }
        }

        [NodeValue(DisplayName = "Cumulative Energy Imported", ReadOnly = true, Description = "Cumulative sum of imported electrical energy in Watt-hours (Wh).", FilterPropertyName = nameof(SupportsImportedAndCumulative), FilterPropertyValue = true, Template = "Energy [Wh]")]
        public double? CumulativeEnergyImportedValue => CumulativeEnergyImported?.Energy;

        [NodeValue(DisplayName = "Cumulative Energy Exported", ReadOnly = true, Description = "Cumulative sum of exported electrical energy in Watt-hours (Wh).", FilterPropertyName = nameof(SupportsExportedAndCumulative), FilterPropertyValue = true, Template = "Energy [Wh]")]
        public double? CumulativeEnergyExportedValue => CumulativeEnergyExported?.Energy;

        [NodeValue(DisplayName = "Periodic Energy Imported", ReadOnly = true, Description = "Periodic sum of imported electrical energy in Watt-hours (Wh).", FilterPropertyName = nameof(SupportsImportedAndPeriodic), FilterPropertyValue = true, Template = "Energy [Wh]")]
        public double? PeriodicEnergyImportedValue => PeriodicEnergyImported?.Energy;

        [NodeValue(DisplayName = "Periodic Energy Exported", ReadOnly = true, Description = "Periodic sum of exported electrical energy in Watt-hours (Wh).", FilterPropertyName = nameof(SupportsExportedAndPeriodic), FilterPropertyValue = true, Template = "Energy [Wh]")]
        public double? PeriodicEnergyExportedValue => PeriodicEnergyExported?.Energy;

        /// <summary>
        /// The attribute ID selects which struct to build from the JObject payload. For the four
        /// energy attributes and the reset attribute, a null payload stores null instead of a
        /// parsed struct. Any ID outside the six listed throws MatterUnknownAttributeException.
        /// </summary>
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.Accuracy:
                    // This case has no null branch, so the payload is cast to JObject directly.
                    Accuracy = new MeasurementAccuracyStruct((JObject)value);
                    break;
                case AttributeId.CumulativeEnergyImported:
                    // ForcePropertyChange is called on the next line as well, on top of the
                    // OnPropertyChanged that the setter already raised for the same Value
                    // property.
                    CumulativeEnergyImported = value != null ? new EnergyMeasurementStruct((JObject)value) : null;
                    ForcePropertyChange(nameof(CumulativeEnergyImportedValue));
                    break;
                case AttributeId.CumulativeEnergyExported:
                    CumulativeEnergyExported = value != null ? new EnergyMeasurementStruct((JObject)value) : null;
                    ForcePropertyChange(nameof(CumulativeEnergyExportedValue));
                    break;
                case AttributeId.PeriodicEnergyImported:
                    PeriodicEnergyImported = value != null ? new EnergyMeasurementStruct((JObject)value) : null;
                    ForcePropertyChange(nameof(PeriodicEnergyImportedValue));
                    break;
                case AttributeId.PeriodicEnergyExported:
                    PeriodicEnergyExported = value != null ? new EnergyMeasurementStruct((JObject)value) : null;
                    ForcePropertyChange(nameof(PeriodicEnergyExportedValue));
                    break;
                case AttributeId.CumulativeEnergyReset:
                    // The reset struct has no derived Value property, so no forced change follows
                    // it.
                    CumulativeEnergyReset = value != null ? new CumulativeEnergyResetStruct((JObject)value) : null;
                    break;
                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }

        /// <summary>
        /// The event payload is converted into a typed event model, and only the energy fields it
        /// actually carries are copied into the stored properties. A single event can update
        /// imports, exports, both or neither. Any event ID other than the two handled throws
        /// MatterUnknownClusterEventException.
        /// </summary>
        public override void HandleEvent(uint eventId, JToken data)
        {
            switch ((EventId)eventId)
            {
                case EventId.CumulativeEnergyMeasured:
                    // The extension method is called by its fully qualified name here rather than
                    // as an extension on data.
                    var cumulativeEnergyMeasuredEvent = BOSCommon.Drivers.Matter.JTokenExtensions.To<CumulativeEnergyMeasuredEvent>(data);
                    // The null-conditional check covers two cases: a conversion that yields null,
                    // and an event that reports no imported energy. In either case the stored
                    // imported value is left as it was, not cleared.
                    if (cumulativeEnergyMeasuredEvent?.EnergyImported != null)
                    {
                        CumulativeEnergyImported = cumulativeEnergyMeasuredEvent.EnergyImported;
                        ForcePropertyChange(nameof(CumulativeEnergyImportedValue));
                    }
                    // This check is independent of the imported one, so an export-only event still
                    // updates the exported counter.
                    if (cumulativeEnergyMeasuredEvent?.EnergyExported != null)
                    {
                        CumulativeEnergyExported = cumulativeEnergyMeasuredEvent.EnergyExported;
                        ForcePropertyChange(nameof(CumulativeEnergyExportedValue));
                    }
                    break;
                case EventId.PeriodicEnergyMeasured:
                    // Periodic events follow the same pattern as cumulative ones, but they write
                    // into the periodic properties instead.
                    var periodicEnergyMeasuredEvent = BOSCommon.Drivers.Matter.JTokenExtensions.To<PeriodicEnergyMeasuredEvent>(data);
                    if (periodicEnergyMeasuredEvent?.EnergyImported != null)
                    {
                        PeriodicEnergyImported = periodicEnergyMeasuredEvent.EnergyImported;
                        ForcePropertyChange(nameof(PeriodicEnergyImportedValue));
                    }
                    // A missing exported reading leaves the previous periodic exported value in
                    // place.
                    if (periodicEnergyMeasuredEvent?.EnergyExported != null)
                    {
                        PeriodicEnergyExported = periodicEnergyMeasuredEvent.EnergyExported;
                        ForcePropertyChange(nameof(PeriodicEnergyExportedValue));
                    }
                    break;
                default:
                    // Unknown events are rejected rather than ignored, so the caller sees an
                    // exception for any event ID this class does not map.
                    throw new MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");
            }
        }
    }
}
