/*
 * Maps raw Matter attribute reports and events for an electrical power measurement cluster onto
 * display properties that notify on change. SetAttributeCore is the single entry point for
 * attribute data: it casts the numeric attribute ID to a private enum and parses the value by
 * kind. Scalar measurements go to nullable "Raw" integers, and public double properties scale
 * those integers on read. List attributes are rebuilt from JSON arrays. The FeatureMap flags and
 * HasAttribute checks drive the hidden Supports/Reports properties, which the other properties
 * name as display filters. HandleEvent handles the one known event, which replaces the Ranges
 * list.
 */
using System;
using System.Collections.Generic;
using BOSCommon;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using Newtonsoft.Json.Linq;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Enums;
using RenriLia.Matter.Models.Enums.ElectricalPowerMeasurement;
using RenriLia.Matter.Models.Events.ElectricalPowerMeasurement;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.Measurement;
using RenriLia.Matter.Models.Structs.ElectricalPowerMeasurement;
using RenriLia.Matter.Clusters.Common;

namespace RenriLia.Matter.Clusters.Application.MeasurementAndSensing
{
    /// <summary>
    /// Keeps no state beyond the last reported value of each attribute, and each value is replaced
    /// whole whenever a new report arrives.
    /// </summary>
    [Serializable]
    public class ElectricalPowerMeasurementCluster : ClusterBase
    {
        /// <summary>
        /// Members carry implicit values from 0 (PowerMode) to 18 (NeutralCurrent), and
        /// SetAttributeCore and HasAttribute use them as the wire attribute IDs, so inserting or
        /// reordering a member changes which attribute each case handles.
        /// </summary>
        private enum AttributeId
        {
            PowerMode,
            NumberOfMeasurementTypes,
            Accuracy,
            Ranges,
            Voltage,
            ActiveCurrent,
            ReactiveCurrent,
            ApparentCurrent,
            ActivePower,
            ReactivePower,
            ApparentPower,
            RMSVoltage,
            RMSCurrent,
            RMSPower,
            Frequency,
            HarmonicCurrents,
            HarmonicPhases,
            PowerFactor,
            NeutralCurrent
        }

        /// <summary>
        /// MeasurementPeriodRanges has the implicit value 0, which HandleEvent compares against the
        /// incoming event ID.
        /// </summary>
        private enum EventId
        {
            MeasurementPeriodRanges
        }

        /// <summary>
        /// Each member is a single bit, so a feature map combines them: 6 means ACUR plus POLY, and
        /// 25 means DIRC, HARM and PWRQ.
        /// </summary>
        [Flags]
        private enum Features
        {
            [System.ComponentModel.Description("Direct Current")]
            DIRC = 1,
            [System.ComponentModel.Description("Alternating Current")]
            ACUR = 2,
            [System.ComponentModel.Description("Polyphase Power")]
            POLY = 4,
            [System.ComponentModel.Description("Harmonics")]
            HARM = 8,
            [System.ComponentModel.Description("Power Quality")]
            PWRQ = 16
        }

        /// <summary>
        /// Reinterprets the base FeatureMap as flags, so bits outside the five defined ones are
        /// kept but match no member.
        /// </summary>
        private Features SupportedFeatures => (Features)FeatureMap;

        /// <summary>
        /// Passes this cluster's ID, display name and the initial attribute values to the base
        /// class.
        /// </summary>
        public ElectricalPowerMeasurementCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.ElectricalPowerMeasurement, "Electrical Power Measurement", attributeValueObjects) { }

        /// <summary>
        /// Creates an instance with default base state and empty lists; it supplies no cluster ID
        /// or attribute values.
        /// </summary>
        public ElectricalPowerMeasurementCluster()
            : base() { }

        [NodeSettingAttribute(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 3;

        /// <summary>
        /// Builds a display string from the Description attributes of the set flags, for example
        /// "Alternating Current" and "Polyphase Power" for a map of 6.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString<Features>(SupportedFeatures);

        [NodeSettingAttribute(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;

        /// <summary>
        /// The Supports properties test single feature bits, and several Reports properties and
        /// list settings name them as filters.
        /// </summary>
        [NodeSettingAttribute(Hidden = true)]
        public bool SupportsDirectCurrent => SupportedFeatures.HasFlag(Features.DIRC);

        [NodeSettingAttribute(Hidden = true)]
        public bool SupportsAlternatingCurrent => SupportedFeatures.HasFlag(Features.ACUR);

        [NodeSettingAttribute(Hidden = true)]
        public bool SupportsPolyphase => SupportedFeatures.HasFlag(Features.POLY);

        [NodeSettingAttribute(Hidden = true)]
        public bool SupportsHarmonics => SupportedFeatures.HasFlag(Features.HARM);

        [NodeSettingAttribute(Hidden = true)]
        public bool SupportsPowerQuality => SupportedFeatures.HasFlag(Features.PWRQ);

        /// <summary>
        /// These three Reports properties depend only on whether the device lists the attribute,
        /// with no feature bit required.
        /// </summary>
        [NodeSettingAttribute(Hidden = true)]
        public bool ReportsRanges => HasAttribute((uint)AttributeId.Ranges);

        [NodeSettingAttribute(Hidden = true)]
        public bool ReportsVoltage => HasAttribute((uint)AttributeId.Voltage);

        [NodeSettingAttribute(Hidden = true)]
        public bool ReportsActiveCurrent => HasAttribute((uint)AttributeId.ActiveCurrent);

        /// <summary>
        /// The AC-only quantities need both the ACUR feature bit and the attribute itself, so a
        /// device that lists ReactiveCurrent without ACUR hides the value.
        /// </summary>
        [NodeSettingAttribute(Hidden = true)]
        public bool ReportsReactiveCurrent => SupportsAlternatingCurrent && HasAttribute((uint)AttributeId.ReactiveCurrent);

        [NodeSettingAttribute(Hidden = true)]
        public bool ReportsApparentCurrent => SupportsAlternatingCurrent && HasAttribute((uint)AttributeId.ApparentCurrent);

        [NodeSettingAttribute(Hidden = true)]
        public bool ReportsReactivePower => SupportsAlternatingCurrent && HasAttribute((uint)AttributeId.ReactivePower);

        [NodeSettingAttribute(Hidden = true)]
        public bool ReportsApparentPower => SupportsAlternatingCurrent && HasAttribute((uint)AttributeId.ApparentPower);

        [NodeSettingAttribute(Hidden = true)]
        public bool ReportsRMSVoltage => SupportsAlternatingCurrent && HasAttribute((uint)AttributeId.RMSVoltage);

        [NodeSettingAttribute(Hidden = true)]
        public bool ReportsRMSCurrent => SupportsAlternatingCurrent && HasAttribute((uint)AttributeId.RMSCurrent);

        [NodeSettingAttribute(Hidden = true)]
        public bool ReportsRMSPower => SupportsAlternatingCurrent && HasAttribute((uint)AttributeId.RMSPower);

        [NodeSettingAttribute(Hidden = true)]
        public bool ReportsFrequency => SupportsAlternatingCurrent && HasAttribute((uint)AttributeId.Frequency);

        [NodeSettingAttribute(Hidden = true)]
        public bool ReportsPowerFactor => SupportsAlternatingCurrent && HasAttribute((uint)AttributeId.PowerFactor);

        /// <summary>
        /// Neutral current is shown only when the POLY bit is set and the attribute is present.
        /// </summary>
        [NodeSettingAttribute(Hidden = true)]
        public bool ReportsNeutralCurrent => SupportsPolyphase && HasAttribute((uint)AttributeId.NeutralCurrent);

        /// <summary>
        /// Starts as an enum wrapper over PowerModeEnum, and SetAttributeCore changes its Mode in
        /// place instead of replacing the object.
        /// </summary>
        private BOSEnum powerMode = new BOSEnum(typeof(PowerModeEnum));
        [NodeSettingAttribute(DisplayName = "Power Mode", ReadOnly = true, Description = "Indicates the power mode of the device (AC/DC).")]
        public BOSEnum PowerMode
        {
            get => powerMode;
            set
            {
                powerMode = value;
                OnPropertyChanged(nameof(PowerMode));
            }
        }

		/// <summary>
		/// Assigned from SetAttributeCore, which requires the raw value to arrive as a boxed long.
		/// </summary>
		[NodeSettingAttribute(DisplayName = "Number of Measurement Types", ReadOnly = true, Description = "Indicates the number of different electrical measurement types supported by the device.")]
		public byte NumberOfMeasurementTypes
		{
			get { return numberOfMeasurementTypes; }
			set
			{
				numberOfMeasurementTypes = value;
				OnPropertyChanged(nameof(NumberOfMeasurementTypes));
			}
		}
		private byte numberOfMeasurementTypes;

		/// <summary>
		/// Replaced by a new list on every Accuracy report; entries are parsed one by one from JSON
		/// objects.
		/// </summary>
		private List<MeasurementAccuracyStruct> accuracy = new List<MeasurementAccuracyStruct>();
		[NodeSettingAttribute(DisplayName = "Accuracy", ReadOnly = true, Description = "List of accuracy specifications for each measurement type. Contains measurement type, measured value accuracy, min/max measured values, and applicable measurement accuracy ranges.")]
		public List<MeasurementAccuracyStruct> Accuracy
		{
			get { return accuracy; }
			set
			{
				accuracy = value;
				OnPropertyChanged(nameof(Accuracy));
			}
		}

		/// <summary>
		/// Written both by the Ranges attribute report and by the MeasurementPeriodRanges event, so
		/// the most recent of the two wins.
		/// </summary>
		private List<MeasurementRangeStruct> ranges = new List<MeasurementRangeStruct>();
		[NodeSettingAttribute(DisplayName = "Ranges", ReadOnly = true, Description = "List of supported measurement ranges. Each range specifies the measurement type, minimum and maximum values, and optional start/end timestamps for the range's validity period.", FilterPropertyName = nameof(ReportsRanges), FilterPropertyValue = true)]
		public List<MeasurementRangeStruct> Ranges
		{
			get { return ranges; }
			set
			{
				ranges = value;
				OnPropertyChanged(nameof(Ranges));
			}
		}

		/// <summary>
		/// Each Raw setter notifies under both the raw name and the scaled property's name, because
		/// the scaled property is computed and has no setter of its own to raise a change.
		/// </summary>
		private long? VoltageRaw
		{
			get { return voltageRaw; }
			set
			{
				voltageRaw = value;
				OnPropertyChanged(nameof(Voltage));
				OnPropertyChanged(nameof(VoltageRaw));
			}
		}
		private long? voltageRaw;
		/// <summary>
		/// Lifted division keeps null as null, and otherwise scales the integer by 1000, so a raw
		/// 230000 reads as 230.0.
		/// </summary>
		[NodeValueAttribute(DisplayName = "Voltage", ReadOnly = true, Description = "Represents the voltage in Volts (V).", FilterPropertyName = nameof(ReportsVoltage), FilterPropertyValue = true, Template = "Voltage [V]")]
		public double? Voltage => VoltageRaw / 1000.0;

		private long? ActiveCurrentRaw
		{
			get { return activeCurrentRaw; }
			set
			{
				activeCurrentRaw = value;
				OnPropertyChanged(nameof(ActiveCurrent));
				OnPropertyChanged(nameof(ActiveCurrentRaw));
			}
		}
		private long? activeCurrentRaw;
		[NodeValueAttribute(DisplayName = "Active Current", ReadOnly = true, Description = "Represents the active current in Amperes (A).", FilterPropertyName = nameof(ReportsActiveCurrent), FilterPropertyValue = true, Template = "Current [A]")]
		public double? ActiveCurrent => ActiveCurrentRaw / 1000.0;

		private long? ReactiveCurrentRaw
		{
			get { return reactiveCurrentRaw; }
			set
			{
				reactiveCurrentRaw = value;
				OnPropertyChanged(nameof(ReactiveCurrent));
				OnPropertyChanged(nameof(ReactiveCurrentRaw));
			}
		}
		private long? reactiveCurrentRaw;
		[NodeValueAttribute(DisplayName = "Reactive Current", ReadOnly = true, Description = "Represents the reactive current in Amperes (A).", FilterPropertyName = nameof(ReportsReactiveCurrent), FilterPropertyValue = true, Template = "Current [A]")]
		public double? ReactiveCurrent => ReactiveCurrentRaw / 1000.0;

		private long? ApparentCurrentRaw
		{
			get { return apparentCurrentRaw; }
			set
			{
				apparentCurrentRaw = value;
				OnPropertyChanged(nameof(ApparentCurrent));
				OnPropertyChanged(nameof(ApparentCurrentRaw));
			}
		}
		private long? apparentCurrentRaw;
		[NodeValueAttribute(DisplayName = "Apparent Current", ReadOnly = true, Description = "Represents the apparent current in Amperes (A).", FilterPropertyName = nameof(ReportsApparentCurrent), FilterPropertyValue = true, Template = "Current [A]")]
		public double? ApparentCurrent => ApparentCurrentRaw / 1000.0;

		private long? ActivePowerRaw
		{
			get { return activePowerRaw; }
			set
			{
				activePowerRaw = value;
				OnPropertyChanged(nameof(ActivePower));
				OnPropertyChanged(nameof(ActivePowerRaw));
			}
		}
		private long? activePowerRaw;
		/// <summary>
		/// Unlike the other scaled values, this one names no filter property, so it is shown
		/// whatever features or attributes the device reports.
		/// </summary>
		[NodeValueAttribute(DisplayName = "Active Power", ReadOnly = true, Description = "Represents the active power in Watts (W).", Template = "Power [W]")]
		public double? ActivePower => ActivePowerRaw / 1000.0;

		private long? ReactivePowerRaw
		{
			get { return reactivePowerRaw; }
			set
			{
				reactivePowerRaw = value;
				OnPropertyChanged(nameof(ReactivePower));
				OnPropertyChanged(nameof(ReactivePowerRaw));
			}
		}
		private long? reactivePowerRaw;
		[NodeValueAttribute(DisplayName = "Reactive Power", ReadOnly = true, Description = "Represents the reactive power in volt-amperes reactive (VAR).", FilterPropertyName = nameof(ReportsReactivePower), FilterPropertyValue = true, Template = "Reactive Power [VAR]")]
		public double? ReactivePower => ReactivePowerRaw / 1000.0;

		private long? ApparentPowerRaw
		{
			get { return apparentPowerRaw; }
			set
			{
				apparentPowerRaw = value;
				OnPropertyChanged(nameof(ApparentPower));
				OnPropertyChanged(nameof(ApparentPowerRaw));
			}
		}
		private long? apparentPowerRaw;
		[NodeValueAttribute(DisplayName = "Apparent Power", ReadOnly = true, Description = "Represents the apparent power in Volt-Amperes (VA).", FilterPropertyName = nameof(ReportsApparentPower), FilterPropertyValue = true, Template = "Apparent Power [VA]")]
		public double? ApparentPower => ApparentPowerRaw / 1000.0;

		private long? RMSVoltageRaw
		{
			get { return rmsVoltageRaw; }
			set
			{
				rmsVoltageRaw = value;
				OnPropertyChanged(nameof(RMSVoltage));
				OnPropertyChanged(nameof(RMSVoltageRaw));
			}
		}
		private long? rmsVoltageRaw;
		[NodeValueAttribute(DisplayName = "RMS Voltage", ReadOnly = true, Description = "Represents the RMS voltage in Volts (V).", FilterPropertyName = nameof(ReportsRMSVoltage), FilterPropertyValue = true, Template = "Voltage [V]")]
		public double? RMSVoltage => RMSVoltageRaw / 1000.0;

		private long? RMSCurrentRaw
		{
			get { return rmsCurrentRaw; }
			set
			{
				rmsCurrentRaw = value;
				OnPropertyChanged(nameof(RMSCurrent));
				OnPropertyChanged(nameof(RMSCurrentRaw));
			}
		}
		private long? rmsCurrentRaw;
		[NodeValueAttribute(DisplayName = "RMS Current", ReadOnly = true, Description = "Represents the RMS current in Amperes (A).", FilterPropertyName = nameof(ReportsRMSCurrent), FilterPropertyValue = true, Template = "Current [A]")]
		public double? RMSCurrent => RMSCurrentRaw / 1000.0;

		private long? RMSPowerRaw
		{
			get { return rmsPowerRaw; }
			set
			{
				rmsPowerRaw = value;
				OnPropertyChanged(nameof(RMSPower));
				OnPropertyChanged(nameof(RMSPowerRaw));
			}
		}
		private long? rmsPowerRaw;
		[NodeValueAttribute(DisplayName = "RMS Power", ReadOnly = true, Description = "Represents the RMS power in Watts (W).", FilterPropertyName = nameof(ReportsRMSPower), FilterPropertyValue = true, Template = "Power [W]")]
		public double? RMSPower => RMSPowerRaw / 1000.0;

		private long? FrequencyRaw
		{
			get { return frequencyRaw; }
			set
			{
				frequencyRaw = value;
				OnPropertyChanged(nameof(Frequency));
				OnPropertyChanged(nameof(FrequencyRaw));
			}
		}
		private long? frequencyRaw;
		[NodeValueAttribute(DisplayName = "Frequency", ReadOnly = true, Description = "Represents the frequency in Hertz (Hz).", FilterPropertyName = nameof(ReportsFrequency), FilterPropertyValue = true, Template = "Frequency [Hz]")]
		public double? Frequency => FrequencyRaw / 1000.0;

		/// <summary>
		/// Shown only when the HARM feature bit is set, and rebuilt whole on each report.
		/// </summary>
		private List<HarmonicMeasurementStruct> harmonicCurrents = new List<HarmonicMeasurementStruct>();
		[NodeSettingAttribute(DisplayName = "Harmonic Currents", ReadOnly = true, Hidden = true, Description = "List of harmonic current measurements. Each entry contains the harmonic order (nth harmonic) and its magnitude in milliamperes (mA).", FilterPropertyName = nameof(SupportsHarmonics), FilterPropertyValue = true)]
		public List<HarmonicMeasurementStruct> HarmonicCurrents
		{
			get { return harmonicCurrents; }
			set
			{
				harmonicCurrents = value;
				OnPropertyChanged(nameof(HarmonicCurrents));
			}
		}

		/// <summary>
		/// Stores the integer exactly as reported, and the scaled PowerFactor property reads it.
		/// </summary>
		private long? PowerFactorRaw
		{
			get { return powerFactorRaw; }
			set
			{
				powerFactorRaw = value;
				OnPropertyChanged(nameof(PowerFactor));
				OnPropertyChanged(nameof(PowerFactorRaw));
			}
		}
		private long? powerFactorRaw;
		/// <summary>
		/// Scaled by 100 rather than 1000, so a raw 9500 reads as 95.0, and a raw null stays null.
		/// </summary>
		[NodeValueAttribute(DisplayName = "Power Factor", ReadOnly = true, Description = "Represents the power factor as a percentage (0-100%).", FilterPropertyName = nameof(ReportsPowerFactor), FilterPropertyValue = true, Template = "Power Factor")]
		public double? PowerFactor => PowerFactorRaw / 100.0;

		/// <summary>
		/// Filtered on the PWRQ feature bit rather than HARM, and like HarmonicCurrents it holds
		/// parsed HarmonicMeasurementStruct entries.
		/// </summary>
		private List<HarmonicMeasurementStruct> harmonicPhases = new List<HarmonicMeasurementStruct>();
		[NodeSettingAttribute(DisplayName = "Harmonic Phases", ReadOnly = true, Hidden = true, Description = "List of harmonic phase angle measurements. Each entry contains the harmonic order (nth harmonic) and its phase angle in millidegrees (m°).", FilterPropertyName = nameof(SupportsPowerQuality), FilterPropertyValue = true)]
		public List<HarmonicMeasurementStruct> HarmonicPhases
		{
			get { return harmonicPhases; }
			set
			{
				harmonicPhases = value;
				OnPropertyChanged(nameof(HarmonicPhases));
			}
		}

		private long? NeutralCurrentRaw
		{
			get { return neutralCurrentRaw; }
			set
			{
				neutralCurrentRaw = value;
				OnPropertyChanged(nameof(NeutralCurrent));
				OnPropertyChanged(nameof(NeutralCurrentRaw));
			}
		}
		private long? neutralCurrentRaw;
		[NodeValueAttribute(DisplayName = "Neutral Current", ReadOnly = true, Description = "Represents the neutral current in Amperes (A).", FilterPropertyName = nameof(ReportsNeutralCurrent), FilterPropertyValue = true, Template = "Current [A]")]
		public double? NeutralCurrent => NeutralCurrentRaw / 1000.0;

        /// <summary>
        /// Dispatches on the attribute ID and parses the untyped value for the matching property.
        /// Numeric values convert through Convert, lists are rebuilt from JArray, and an ID outside
        /// the enum's cases throws.
        /// </summary>
        protected override void SetAttributeCore(uint attributeId, object value)
		{
			// The cast always succeeds for any uint, even one with no named member, so unknown IDs
			// are caught only by the default case.
			AttributeId id = (AttributeId)attributeId;

			switch (id)
			{
				case AttributeId.PowerMode:
					// Only the Mode of the existing object changes, so the PowerMode setter never
					// runs and the change must be raised through ForcePropertyChange on the next
					// line.
					PowerMode.Mode = Convert.ToInt32(value);
					ForcePropertyChange(nameof(PowerMode));
					break;

				case AttributeId.NumberOfMeasurementTypes:
					// The unboxing cast needs value to be exactly a boxed long, so a null value or
					// a boxed int or double throws here instead of converting.
					NumberOfMeasurementTypes = (byte)(long)value;
					break;

				case AttributeId.Accuracy:
					// A fresh list is assigned first, and the following loop fills it, so each
					// report fully replaces the previous entries instead of appending to them.
					Accuracy = new List<MeasurementAccuracyStruct>();
					// A null value is treated as an empty array, leaving an empty list, and each
					// element must be a JObject or the cast throws.
					foreach (JToken ch in (JArray)value ?? new JArray())
					{
						MeasurementAccuracyStruct m = new MeasurementAccuracyStruct((JObject)ch);
						Accuracy.Add(m);
					}
					break;

				case AttributeId.Ranges:
					Ranges = new List<MeasurementRangeStruct>();
					foreach (JToken ch in (JArray)value ?? new JArray())
					{
						MeasurementRangeStruct m = new MeasurementRangeStruct((JObject)ch);
						Ranges.Add(m);
					}
					break;

				case AttributeId.Voltage:
					// A null report clears the stored value. Anything else goes through
					// Convert.ToInt64, which accepts any numeric type or a numeric string and
					// rounds a fractional double to the nearest integer.
					VoltageRaw = value == null ? (long?)null : Convert.ToInt64(value);
					break;

				case AttributeId.ActiveCurrent:
					ActiveCurrentRaw = value == null ? (long?)null : Convert.ToInt64(value);
					break;

				case AttributeId.ReactiveCurrent:
					ReactiveCurrentRaw = value == null ? (long?)null : Convert.ToInt64(value);
					break;

				case AttributeId.ApparentCurrent:
					ApparentCurrentRaw = value == null ? (long?)null : Convert.ToInt64(value);
					break;

				case AttributeId.ActivePower:
					ActivePowerRaw = value == null ? (long?)null : Convert.ToInt64(value);
					break;

				case AttributeId.ReactivePower:
					ReactivePowerRaw = value == null ? (long?)null : Convert.ToInt64(value);
					break;

				case AttributeId.ApparentPower:
					ApparentPowerRaw = value == null ? (long?)null : Convert.ToInt64(value);
					break;

				case AttributeId.RMSVoltage:
					RMSVoltageRaw = value == null ? (long?)null : Convert.ToInt64(value);
					break;

				case AttributeId.RMSCurrent:
					RMSCurrentRaw = value == null ? (long?)null : Convert.ToInt64(value);
					break;

				case AttributeId.RMSPower:
					RMSPowerRaw = value == null ? (long?)null : Convert.ToInt64(value);
					break;

				case AttributeId.Frequency:
					FrequencyRaw = value == null ? (long?)null : Convert.ToInt64(value);
					break;

				case AttributeId.HarmonicCurrents:
					HarmonicCurrents = new List<HarmonicMeasurementStruct>();
					// Like Accuracy and Ranges, a null value yields an empty list, and each array
					// element becomes one parsed HarmonicMeasurementStruct.
					foreach (JToken harmonicCurrent in (JArray)value ?? new JArray())
					{
						HarmonicMeasurementStruct m = new HarmonicMeasurementStruct((JObject)harmonicCurrent);
						HarmonicCurrents.Add(m);
					}
					break;

				case AttributeId.HarmonicPhases:
					HarmonicPhases = new List<HarmonicMeasurementStruct>();
					// Built in the same way as HarmonicCurrents but stored separately, so a phase
					// report never changes the current list.
					foreach (JToken harmonicPhase in (JArray)value ?? new JArray())
					{
						HarmonicMeasurementStruct m = new HarmonicMeasurementStruct((JObject)harmonicPhase);
						HarmonicPhases.Add(m);
					}
					break;

				case AttributeId.PowerFactor:
					PowerFactorRaw = value == null ? (long?)null : Convert.ToInt64(value);
					break;

				case AttributeId.NeutralCurrent:
					NeutralCurrentRaw = value == null ? (long?)null : Convert.ToInt64(value);
					break;

				// Reached for any ID outside 0 to 18, which leaves all properties unchanged.
				default:
					throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
			}
		}

		/// <summary>
		/// Handles only the MeasurementPeriodRanges event. Its payload is converted to an event
		/// model, and its Ranges list replaces the stored one.
		/// </summary>
		public override void HandleEvent(uint eventId, JToken data)
		{
			switch (eventId)
			{
				case (uint)EventId.MeasurementPeriodRanges:
				{
					// Converts the raw JSON token into the typed event model.
					MeasurementPeriodRangesEvent evt = data.To<MeasurementPeriodRangesEvent>();
					// When conversion gives null, Ranges keeps its previous value.
					if (evt != null)
					{
						Ranges = evt.Ranges;
					}
				} break;

				// Any other event ID throws, so an event must be added both to EventId and to this
				// switch before it is accepted.
				default:
					throw new MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");
			}
		}
    }
}
