/*
 * Holds the state of an occupancy sensing cluster and turns device attribute reports into bindable
 * properties. Incoming values arrive through SetAttributeCore, which converts each one by
 * attribute id and routes it into a property setter or straight into a backing field. The setters
 * then raise change notifications for the derived properties that read them, such as IsOccupied,
 * SensorTypeDescription and EffectiveHoldTime. User edits go out through WriteAttribute in the
 * HoldTime and EffectiveHoldTime setters and leave the backing fields as they are, so the stored
 * values change only when SetAttributeCore later receives the attribute. The FeatureMap bits and
 * the set of attributes the device has decide which hold time setting and which per-sensor legacy
 * settings apply.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Bitmaps.OccupancySensing;
using RenriLia.Matter.Models.Enums.OccupancySensing;
using RenriLia.Matter.Models.Events.OccupancySensing;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.OccupancySensing;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace RenriLia.Matter.Clusters.Application.MeasurementAndSensing
{
    [Serializable]
    public class OccupancySensingCluster : ClusterBase
    {
        /// <summary>
        /// Backing fields for the cluster attributes, filled from SetAttributeCore; apart from
        /// _holdTime, each is assigned through its property setter so the dependent notifications
        /// fire.
        /// </summary>
        private OccupancyBitmap _occupancy;
        private OccupancySensorTypeBitmap _sensorTypeBitmap;
        /// <summary>
        /// Assigned only in SetAttributeCore; the HoldTime setter hands its value to WriteAttribute
        /// instead of storing it here.
        /// </summary>
        private ushort _holdTime;
        private HoldTimeLimitsStruct _holdTimeLimits;
        private ushort _pirOccupiedToUnoccupiedDelay;
        private ushort _pirUnoccupiedToOccupiedDelay;
        private byte _pirUnoccupiedToOccupiedThreshold;
        private ushort _ultrasonicOccupiedToUnoccupiedDelay;
        private ushort _ultrasonicUnoccupiedToOccupiedDelay;
        private byte _ultrasonicUnoccupiedToOccupiedThreshold;
        private ushort _physicalContactOccupiedToUnoccupiedDelay;
        private ushort _physicalContactUnoccupiedToOccupiedDelay;
        private byte _physicalContactUnoccupiedToOccupiedThreshold;

        /// <summary>
        /// Attribute ids that SetAttributeCore switches on and that HasAttribute and WriteAttribute
        /// receive. The general attributes sit at 0x0000 to 0x0004, and the delay and threshold
        /// attributes are grouped per sensor kind at 0x001x, 0x002x and 0x003x.
        /// </summary>
        private enum AttributeId
        {
            Occupancy = 0x0000,
            OccupancySensorType = 0x0001,
            OccupancySensorTypeBitmap = 0x0002,
            HoldTime = 0x0003,
            HoldTimeLimits = 0x0004,
            PIROccupiedToUnoccupiedDelay = 0x0010,
            PIRUnoccupiedToOccupiedDelay = 0x0011,
            PIRUnoccupiedToOccupiedThreshold = 0x0012,
            UltrasonicOccupiedToUnoccupiedDelay = 0x0020,
            UltrasonicUnoccupiedToOccupiedDelay = 0x0021,
            UltrasonicUnoccupiedToOccupiedThreshold = 0x0022,
            PhysicalContactOccupiedToUnoccupiedDelay = 0x0030,
            PhysicalContactUnoccupiedToOccupiedDelay = 0x0031,
            PhysicalContactUnoccupiedToOccupiedThreshold = 0x0032
        }

        /// <summary>
        /// Backed by uint so that the eventId passed to HandleEvent casts to it directly.
        /// </summary>
        private enum EventId : uint
        {
            OccupancyChanged = 0x0000
        }

        /// <summary>
        /// Bit positions within FeatureMap; the Description texts give the display names for the
        /// feature list.
        /// </summary>
        [Flags]
        private enum Features : uint
        {
            [Description("Other")]
            OTHER = 1 << 0,
            [Description("PIR")]
            PIR = 1 << 1,
            [Description("Ultrasonic")]
            US = 1 << 2,
            [Description("Physical Contact")]
            PHY = 1 << 3,
            [Description("Active Infrared")]
            AIR = 1 << 4,
            [Description("Radar")]
            RAD = 1 << 5,
            [Description("RF Sensing")]
            RFS = 1 << 6,
            [Description("Vision")]
            VIS = 1 << 7,
        }

        /// <summary>
        /// A plain cast keeps any bits above bit 7, but HasFlag on the named members only tests the
        /// eight bits listed here. For example, a FeatureMap of 0x06 gives PIR and US.
        /// </summary>
        private Features SupportedFeatures => (Features)FeatureMap;

        /// <summary>
        /// Created with an instance already in place so that SetAttributeCore can set its Mode in
        /// place. That path does not go through the OccupancySensorType setter, so it raises no
        /// SensorTypeDescription notification.
        /// </summary>
        private BOSEnum _occupancySensorType = new BOSEnum(typeof(OccupancySensorTypeEnum));

        /// <summary>
        /// Passes the reported attribute list to the base class along with this cluster's id and
        /// display name.
        /// </summary>
        public OccupancySensingCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.OccupancySensing, "Occupancy Sensing", attributeValueObjects) { }
        public OccupancySensingCluster()
        {
        }

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 5;

        /// <summary>
        /// Built from the feature flags decoded from FeatureMap, so it reflects what the device
        /// advertises, not which attributes it actually reports.
        /// </summary>
        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;


        // Helper properties to determine supported attributes based on features
        [NodeSetting(Hidden = true)]
        public bool SupportsOther => SupportedFeatures.HasFlag(Features.OTHER);

        [NodeSetting(Hidden = true)]
        public bool SupportsPIR => SupportedFeatures.HasFlag(Features.PIR);

        [NodeSetting(Hidden = true)]
        public bool SupportsUltrasonic => SupportedFeatures.HasFlag(Features.US);

        [NodeSetting(Hidden = true)]
        public bool SupportsPhysicalContact => SupportedFeatures.HasFlag(Features.PHY);

        [NodeSetting(Hidden = true)]
        public bool SupportsActiveInfrared => SupportedFeatures.HasFlag(Features.AIR);

        [NodeSetting(Hidden = true)]
        public bool SupportsRadar => SupportedFeatures.HasFlag(Features.RAD);

        [NodeSetting(Hidden = true)]
        public bool SupportsRFSensing => SupportedFeatures.HasFlag(Features.RFS);

        [NodeSetting(Hidden = true)]
        public bool SupportsVision => SupportedFeatures.HasFlag(Features.VIS);

        // Helper property to determine if any hold time is set
        [NodeSetting(Hidden = true)]
        public bool HasHoldTime => HoldTime > 0 || HoldTimeLimits is not null;

        /// <summary>
        /// True when the device has the single HoldTime attribute. In that case
        /// GetEffectiveHoldTime returns HoldTime and ignores the per-sensor delays.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ReportsHoldTime => HasAttribute((uint)AttributeId.HoldTime);

        /// <summary>
        /// Requires the HoldTime attribute to be absent, so it can never be true together with
        /// ReportsHoldTime. The HoldTime and EffectiveHoldTime settings filter on these two flags,
        /// so at most one of those settings qualifies. Example: a device with no HoldTime attribute
        /// but a PIROccupiedToUnoccupiedDelay attribute makes this true.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ReportsLegacyHoldTime => !ReportsHoldTime && (
            HasAttribute((uint)AttributeId.PIROccupiedToUnoccupiedDelay) ||
            HasAttribute((uint)AttributeId.UltrasonicOccupiedToUnoccupiedDelay) ||
            HasAttribute((uint)AttributeId.PhysicalContactOccupiedToUnoccupiedDelay));

        /// <summary>
        /// Old PIR legacy settings were also used when both occupancy sensors were supported (to my knowledge).
        /// If no sensor settings are supported, assume it's PIR (whoops).
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool SupportsPIRLegacyAttributes => HasHoldTime && (SupportsPIR || (
            !SupportsPIR && !SupportsUltrasonic && !SupportsPhysicalContact
        ));

        /// <summary>
        /// Unlike the PIR flag, this has no fallback when no sensor feature is set. It needs both
        /// the US feature bit and HasHoldTime, where HasHoldTime means HoldTime is above zero or
        /// HoldTimeLimits is not null. Example: FeatureMap 0x04 with HoldTime 30 gives true here
        /// and false for the PIR flag.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool SupportsUltrasonicLegacyAttributes => HasHoldTime && SupportsUltrasonic;

        /// <summary>
        /// Same rule as the ultrasonic flag, tested against the PHY feature bit.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool SupportsPhysicalContactLegacyAttributes => HasHoldTime && SupportsPhysicalContact;

        /// <summary>
        /// Reads only the Occupied bit, so any other bits in the Occupancy bitmap do not affect the
        /// result.
        /// </summary>
        [NodeValue(DisplayName = "Is Occupied", ReadOnly = true, Description = "Indicates whether the sensor detects occupancy", Template = "Occupied/Vacant")]
        public bool IsOccupied => Occupancy.HasFlag(OccupancyBitmap.Occupied);

        [NodeSetting(DisplayName = "Sensor Type", ReadOnly = true, Description = "Type of occupancy sensor")]
        public string SensorTypeDescription => GetSensorTypeDescription();

        /// <summary>
        /// Shown only when ReportsLegacyHoldTime is true, which means the device uses per-sensor
        /// delays instead of HoldTime.
        /// </summary>
        [NodeSetting(DisplayName = "Hold Time (s)", Category = "User Settings", Description = "Time in seconds sensor remains in occupied state after last detection.", FilterPropertyName = "ReportsLegacyHoldTime", FilterPropertyValue = true)]
        public ushort EffectiveHoldTime
        {
            get => GetEffectiveHoldTime();
            // Sends the same value to every occupied-to-unoccupied delay attribute the device has
            // and does not touch the backing fields. Example: if the device has the PIR and
            // ultrasonic delays, setting 120 makes two WriteAttribute calls. If it has none of the
            // delays, only the notification is raised.
            set
            {
                if (HasAttribute((uint)AttributeId.PIROccupiedToUnoccupiedDelay))
                    WriteAttribute((uint)AttributeId.PIROccupiedToUnoccupiedDelay, value);

                if (HasAttribute((uint)AttributeId.UltrasonicOccupiedToUnoccupiedDelay))
                    WriteAttribute((uint)AttributeId.UltrasonicOccupiedToUnoccupiedDelay, value);

                if (HasAttribute((uint)AttributeId.PhysicalContactOccupiedToUnoccupiedDelay))
                    WriteAttribute((uint)AttributeId.PhysicalContactOccupiedToUnoccupiedDelay, value);

                OnPropertyChanged(nameof(EffectiveHoldTime));
            }
        }

        /// <summary>
        /// The setter notifies IsOccupied as well, because IsOccupied is computed from this value.
        /// </summary>
        [NodeValue(DisplayName = "Occupancy Bitmap", ReadOnly = true, Hidden = true)]
        public OccupancyBitmap Occupancy
        {
            get => _occupancy;
            set
            {
                _occupancy = value;
                OnPropertyChanged(nameof(IsOccupied));
                OnPropertyChanged(nameof(Occupancy));
            }
        }

        [NodeSetting(DisplayName = "Occupancy Sensor Type", ReadOnly = true, Hidden = true)]
        public BOSEnum OccupancySensorType
        {
            get => _occupancySensorType;
            set
            {
                _occupancySensorType = value;
                OnPropertyChanged(nameof(SensorTypeDescription));
                OnPropertyChanged(nameof(OccupancySensorType));
            }
        }

        /// <summary>
        /// When this bitmap is nonzero it takes priority over OccupancySensorType in
        /// GetSensorTypeDescription, which is why its setter also notifies SensorTypeDescription.
        /// </summary>
        [NodeSetting(DisplayName = "Occupancy Sensor Type Bitmap", ReadOnly = true, Hidden = true)]
        public OccupancySensorTypeBitmap OccupancySensorTypeBitmap
        {
            get => _sensorTypeBitmap;
            set
            {
                _sensorTypeBitmap = value;
                OnPropertyChanged(nameof(SensorTypeDescription));
                OnPropertyChanged(nameof(OccupancySensorTypeBitmap));
            }
        }

        /// <summary>
        /// Shown only when the device reports the HoldTime attribute.
        /// </summary>
        [NodeSetting(DisplayName = "Hold Time (s)", Category = "User Settings", Description = "Time in seconds sensor remains in occupied state after last detection.", FilterPropertyName = "ReportsHoldTime", FilterPropertyValue = true)]
        public ushort HoldTime
        {
            get => _holdTime;
            // Passes the clamped value to WriteAttribute without storing it. The getter keeps
            // returning the old _holdTime until SetAttributeCore receives the HoldTime attribute.
            set
            {
                var clampedValue = value;
                // With limits present, the value is clamped to HoldTimeMin and HoldTimeMax; for
                // example, limits of 10 to 300 turn 5 into 10 and 500 into 300. Without limits,
                // only 0 is changed, to 1, because a ushort cannot go below zero. Math.Clamp
                // throws ArgumentException if the minimum exceeds the maximum.
                if (HoldTimeLimits is not null)
                {
                    clampedValue = Math.Clamp(value, HoldTimeLimits.HoldTimeMin, HoldTimeLimits.HoldTimeMax);
                }
                else if (clampedValue <= 0)
                {
                    clampedValue = 1;
                }

                WriteAttribute((uint)AttributeId.HoldTime, clampedValue);
                // These notifications cover the flags that depend on HasHoldTime and the hold time
                // that GetEffectiveHoldTime returns.
                OnPropertyChanged(nameof(HasHoldTime));
                OnPropertyChanged(nameof(SupportsPIRLegacyAttributes));
                OnPropertyChanged(nameof(SupportsUltrasonicLegacyAttributes));
                OnPropertyChanged(nameof(SupportsPhysicalContactLegacyAttributes));
                OnPropertyChanged(nameof(EffectiveHoldTime));
                OnPropertyChanged(nameof(HoldTime));
            }
        }

        [NodeSetting(DisplayName = "Hold Time Limits", ReadOnly = true, Hidden = true)]
        public HoldTimeLimitsStruct HoldTimeLimits
        {
            get => _holdTimeLimits;
            // Setting or clearing the limits can flip HasHoldTime on its own, so every
            // legacy-attribute flag built on HasHoldTime is notified.
            set
            {
                _holdTimeLimits = value;
                OnPropertyChanged(nameof(HasHoldTime));
                OnPropertyChanged(nameof(SupportsPIRLegacyAttributes));
                OnPropertyChanged(nameof(SupportsUltrasonicLegacyAttributes));
                OnPropertyChanged(nameof(SupportsPhysicalContactLegacyAttributes));
                OnPropertyChanged(nameof(HoldTimeLimits));
            }
        }

        #region Legacy Attributes

        /// <summary>
        /// GetEffectiveHoldTime reads the three occupied-to-unoccupied delays, so each of their
        /// setters also notifies EffectiveHoldTime. The unoccupied-to-occupied delays and the
        /// thresholds feed no derived property, so their setters notify only themselves.
        /// </summary>
        [NodeSetting(DisplayName = "PIR Occupied To Unoccupied Delay", ReadOnly = true, Hidden = true, FilterPropertyName = "SupportsPIRLegacyAttributes", FilterPropertyValue = true)]
        public ushort PIROccupiedToUnoccupiedDelay
        {
            get => _pirOccupiedToUnoccupiedDelay;
            set
            {
                _pirOccupiedToUnoccupiedDelay = value;
                OnPropertyChanged(nameof(EffectiveHoldTime));
                OnPropertyChanged(nameof(PIROccupiedToUnoccupiedDelay));
            }
        }

        [NodeSetting(DisplayName = "PIR Unoccupied To Occupied Delay", ReadOnly = true, Hidden = true, FilterPropertyName = "SupportsPIRLegacyAttributes", FilterPropertyValue = true)]
        public ushort PIRUnoccupiedToOccupiedDelay
        {
            get => _pirUnoccupiedToOccupiedDelay;
            set
            {
                _pirUnoccupiedToOccupiedDelay = value;
                OnPropertyChanged(nameof(PIRUnoccupiedToOccupiedDelay));
            }
        }

        [NodeSetting(DisplayName = "PIR Unoccupied To Occupied Threshold", ReadOnly = true, Hidden = true, FilterPropertyName = "SupportsPIRLegacyAttributes", FilterPropertyValue = true)]
        public byte PIRUnoccupiedToOccupiedThreshold
        {
            get => _pirUnoccupiedToOccupiedThreshold;
            set
            {
                _pirUnoccupiedToOccupiedThreshold = value;
                OnPropertyChanged(nameof(PIRUnoccupiedToOccupiedThreshold));
            }
        }

        [NodeSetting(DisplayName = "Ultrasonic Occupied To Unoccupied Delay", ReadOnly = true, Hidden = true, FilterPropertyName = "SupportsUltrasonicLegacyAttributes", FilterPropertyValue = true)]
        public ushort UltrasonicOccupiedToUnoccupiedDelay
        {
            get => _ultrasonicOccupiedToUnoccupiedDelay;
            set
            {
                _ultrasonicOccupiedToUnoccupiedDelay = value;
                OnPropertyChanged(nameof(EffectiveHoldTime));
                OnPropertyChanged(nameof(UltrasonicOccupiedToUnoccupiedDelay));
            }
        }

        [NodeSetting(DisplayName = "Ultrasonic Unoccupied To Occupied Delay", ReadOnly = true, Hidden = true, FilterPropertyName = "SupportsUltrasonicLegacyAttributes", FilterPropertyValue = true)]
        public ushort UltrasonicUnoccupiedToOccupiedDelay
        {
            get => _ultrasonicUnoccupiedToOccupiedDelay;
            set
            {
                _ultrasonicUnoccupiedToOccupiedDelay = value;
                OnPropertyChanged(nameof(UltrasonicUnoccupiedToOccupiedDelay));
            }
        }

        [NodeSetting(DisplayName = "Ultrasonic Unoccupied To Occupied Threshold", ReadOnly = true, Hidden = true, FilterPropertyName = "SupportsUltrasonicLegacyAttributes", FilterPropertyValue = true)]
        public byte UltrasonicUnoccupiedToOccupiedThreshold
        {
            get => _ultrasonicUnoccupiedToOccupiedThreshold;
            set
            {
                _ultrasonicUnoccupiedToOccupiedThreshold = value;
                OnPropertyChanged(nameof(UltrasonicUnoccupiedToOccupiedThreshold));
            }
        }

        [NodeSetting(DisplayName = "Physical Contact Occupied To Unoccupied Delay", ReadOnly = true, Hidden = true, FilterPropertyName = "SupportsPhysicalContactLegacyAttributes", FilterPropertyValue = true)]
        public ushort PhysicalContactOccupiedToUnoccupiedDelay
        {
            get => _physicalContactOccupiedToUnoccupiedDelay;
            set
            {
                _physicalContactOccupiedToUnoccupiedDelay = value;
                OnPropertyChanged(nameof(EffectiveHoldTime));
                OnPropertyChanged(nameof(PhysicalContactOccupiedToUnoccupiedDelay));
            }
        }

        [NodeSetting(DisplayName = "Physical Contact Unoccupied To Occupied Delay", ReadOnly = true, Hidden = true, FilterPropertyName = "SupportsPhysicalContactLegacyAttributes", FilterPropertyValue = true)]
        public ushort PhysicalContactUnoccupiedToOccupiedDelay
        {
            get => _physicalContactUnoccupiedToOccupiedDelay;
            set
            {
                _physicalContactUnoccupiedToOccupiedDelay = value;
                OnPropertyChanged(nameof(PhysicalContactUnoccupiedToOccupiedDelay));
            }
        }

        [NodeSetting(DisplayName = "Physical Contact Unoccupied To Occupied Threshold", ReadOnly = true, Hidden = true, FilterPropertyName = "SupportsPhysicalContactLegacyAttributes", FilterPropertyValue = true)]
        public byte PhysicalContactUnoccupiedToOccupiedThreshold
        {
            get => _physicalContactUnoccupiedToOccupiedThreshold;
            set
            {
                _physicalContactUnoccupiedToOccupiedThreshold = value;
                OnPropertyChanged(nameof(PhysicalContactUnoccupiedToOccupiedThreshold));
            }
        }

        #endregion

        /// <summary>
        /// Returns HoldTime when the device has that attribute. Otherwise it takes the largest of
        /// the occupied-to-unoccupied delays the device has, tested with HasAttribute rather than
        /// the feature bits. Example: a PIR delay of 30 and an ultrasonic delay of 90 give 90. With
        /// none of these attributes, the result is 0.
        /// </summary>
        ushort GetEffectiveHoldTime()
        {
            if (ReportsHoldTime)
            {
                return HoldTime;
            }

            // Return the longest hold time among supported sensor types
            ushort holdTime = 0;

            if (HasAttribute((uint)AttributeId.PIROccupiedToUnoccupiedDelay))
                holdTime = Math.Max(holdTime, PIROccupiedToUnoccupiedDelay);

            if (HasAttribute((uint)AttributeId.UltrasonicOccupiedToUnoccupiedDelay))
                holdTime = Math.Max(holdTime, UltrasonicOccupiedToUnoccupiedDelay);

            if (HasAttribute((uint)AttributeId.PhysicalContactOccupiedToUnoccupiedDelay))
                holdTime = Math.Max(holdTime, PhysicalContactOccupiedToUnoccupiedDelay);

            return holdTime;
        }

        string GetSensorTypeDescription()
        {
            // A nonzero bitmap lists the names of the PIR, Ultrasonic and PhysicalContact bits
            // that are set, joined by commas; for example, PIR and Ultrasonic give "PIR,
            // Ultrasonic". A nonzero bitmap with none of those three bits set gives "Unknown".
            if (OccupancySensorTypeBitmap != 0)
            {
                var types = new List<string>();
                if (OccupancySensorTypeBitmap.HasFlag(OccupancySensorTypeBitmap.PIR))
                    types.Add("PIR");
                if (OccupancySensorTypeBitmap.HasFlag(OccupancySensorTypeBitmap.Ultrasonic))
                    types.Add("Ultrasonic");
                if (OccupancySensorTypeBitmap.HasFlag(OccupancySensorTypeBitmap.PhysicalContact))
                    types.Add("Physical Contact");

                return types.Any() ? string.Join(", ", types) : "Unknown";
            }
            else
            {
                // Only when the bitmap is zero does the description fall back to the enum
                // attribute. The cast to byte keeps the low 8 bits of Mode, and any value that is
                // not one of the four named members gives "Unknown".
                return ((OccupancySensorTypeEnum)(byte)OccupancySensorType.Mode) switch
                {
                    OccupancySensorTypeEnum.PIR => "PIR",
                    OccupancySensorTypeEnum.Ultrasonic => "Ultrasonic",
                    OccupancySensorTypeEnum.PIRAndUltrasonic => "PIR + Ultrasonic",
                    OccupancySensorTypeEnum.PhysicalContact => "Physical Contact",
                    _ => "Unknown"
                };
            }
        }

        /// <summary>
        /// The base handler runs before the id check, so it sees every event, including unknown ids
        /// that then throw. Occupancy state is updated from the Occupancy attribute in
        /// SetAttributeCore, not from this event.
        /// </summary>
        public override void HandleEvent(uint eventId, JToken data)
        {
            base.HandleEvent(eventId, data);
            switch ((EventId)eventId)
            {
                case EventId.OccupancyChanged:
                    _ = data.To<OccupancyChangedEvent>();
                    break;
                default:
                    throw new MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");
            }
        }

        /// <summary>
        /// Converts the raw value according to the attribute id. The Convert calls throw
        /// OverflowException for numbers outside the target type's range, for example 300 for a
        /// byte attribute, and throw for values they cannot convert. Ids not listed here, including
        /// any not defined in AttributeId, reach the default branch and throw
        /// MatterUnknownAttributeException.
        /// </summary>
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.Occupancy:
                    Occupancy = (OccupancyBitmap)Convert.ToByte(value);
                    ForcePropertyChange(nameof(IsOccupied));
                    break;
                case AttributeId.OccupancySensorType:
                    // Updates Mode on the existing BOSEnum instance instead of replacing it, so
                    // the OccupancySensorType setter and its SensorTypeDescription notification
                    // are bypassed.
                    OccupancySensorType.Mode = Convert.ToInt32(value);
                    break;
                case AttributeId.OccupancySensorTypeBitmap:
                    OccupancySensorTypeBitmap = (OccupancySensorTypeBitmap)Convert.ToByte(value);
                    break;
                case AttributeId.HoldTime:
                    // Writing the field directly keeps a reported value from passing through the
                    // HoldTime setter, which would clamp it and call WriteAttribute back to the
                    // device. As a result, the HasHoldTime and legacy-flag notifications raised by
                    // that setter do not fire on this path.
                    _holdTime = Convert.ToUInt16(value);
                    ForcePropertyChange(nameof(HoldTime));
                    ForcePropertyChange(nameof(EffectiveHoldTime));
                    break;
                case AttributeId.HoldTimeLimits:
                    // The value must be a JObject; any other type throws InvalidCastException
                    // here. Going through the property setter refreshes HasHoldTime and the legacy
                    // flags that depend on it.
                    HoldTimeLimits = new((JObject)value);
                    break;

                #region Legacy Attributes

                // Only the occupied-to-unoccupied delays feed GetEffectiveHoldTime, so only these
                // cases also force an EffectiveHoldTime change after the setter runs.
                case AttributeId.PIROccupiedToUnoccupiedDelay:
                    PIROccupiedToUnoccupiedDelay = Convert.ToUInt16(value);
                    ForcePropertyChange(nameof(EffectiveHoldTime));
                    break;
                case AttributeId.PIRUnoccupiedToOccupiedDelay:
                    PIRUnoccupiedToOccupiedDelay = Convert.ToUInt16(value);
                    break;
                case AttributeId.PIRUnoccupiedToOccupiedThreshold:
                    PIRUnoccupiedToOccupiedThreshold = Convert.ToByte(value);
                    break;
                case AttributeId.UltrasonicOccupiedToUnoccupiedDelay:
                    UltrasonicOccupiedToUnoccupiedDelay = Convert.ToUInt16(value);
                    ForcePropertyChange(nameof(EffectiveHoldTime));
                    break;
                case AttributeId.UltrasonicUnoccupiedToOccupiedDelay:
                    UltrasonicUnoccupiedToOccupiedDelay = Convert.ToUInt16(value);
                    break;
                case AttributeId.UltrasonicUnoccupiedToOccupiedThreshold:
                    UltrasonicUnoccupiedToOccupiedThreshold = Convert.ToByte(value);
                    break;
                case AttributeId.PhysicalContactOccupiedToUnoccupiedDelay:
                    PhysicalContactOccupiedToUnoccupiedDelay = Convert.ToUInt16(value);
                    ForcePropertyChange(nameof(EffectiveHoldTime));
                    break;
                case AttributeId.PhysicalContactUnoccupiedToOccupiedDelay:
                    PhysicalContactUnoccupiedToOccupiedDelay = Convert.ToUInt16(value);
                    break;
                case AttributeId.PhysicalContactUnoccupiedToOccupiedThreshold:
                    PhysicalContactUnoccupiedToOccupiedThreshold = Convert.ToByte(value);
                    break;

                #endregion

                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
    }
}
