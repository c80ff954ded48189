/*
 * Mirrors a sensor's Boolean State Configuration cluster as node settings, values and one command.
 * Device data comes in two ways: attribute reports arrive in SetAttributeCore and events arrive in
 * HandleEvent. Both store the decoded bitmap or byte and raise property-change notifications for
 * it and for the booleans derived from it. Writes go the other way. Setting
 * CurrentSensitivityLevel calls WriteAttribute, toggling a visual or audible enabled flag sends
 * EnableDisableAlarm with the combined bitmap, and SuppressAlarm sends its own command. The
 * FeatureMap bits and the attributes the device reports feed the hidden Supports/Reports
 * properties, which the FilterPropertyName entries refer to.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Bitmaps.BooleanStateConfiguration;
using RenriLia.Matter.Models.Commands.BooleanStateConfiguration.Request;
using RenriLia.Matter.Models.Events.BooleanStateConfiguration;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Application.General
{
    [Serializable]
    public class BooleanStateConfigurationCluster : ClusterBase
    {
        #region Private Properties

        /// <summary>
        /// Backing fields for the cluster attributes. SetAttributeCore writes
        /// _currentSensitivityLevel directly, while the other fields are filled through their
        /// property setters.
        /// </summary>
        private byte _currentSensitivityLevel;

        private byte _supportedSensitivityLevels;

        private byte _defaultSensitivityLevel;

        private AlarmModeBitmap _alarmsActive;

        private AlarmModeBitmap _alarmsSuppressed;

        private AlarmModeBitmap _alarmsEnabled;

        private AlarmModeBitmap _alarmsSupported;

        private SensorFaultBitmap _sensorFault;

        #endregion

        #region Device Settings

        /// <summary>
        /// Reinterprets the base FeatureMap as the private Features flags. For example, a
        /// FeatureMap of 5 gives VIS | SPRS, so SupportsVisual and SupportsAlarmSuppress are true
        /// and the other two feature checks are false.
        /// </summary>
        private Features SupportedFeatures
        {
            get { return (Features)FeatureMap; }
        }

        #endregion

        #region Constructor
        public BooleanStateConfigurationCluster(List<AttributeValueObject> attributeValueObjects) :
            base(ClusterId.BOOLEAN_STATE_CONFIGURATION, "Boolean State Configuration",
                attributeValueObjects)
        {
        }

        public BooleanStateConfigurationCluster() { }

        #endregion

        #region BOS Node Settings

        /// <summary>
        /// Supported Cluster revision.
        /// </summary>
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;

        /// <summary>
        /// Text list of driver specific supported features.
        /// </summary>
        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString
        {
            get
            {
                return EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);
            }
        }

        /// <summary>
        /// Cluster type.
        /// </summary>
        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;
        #endregion

        #region BOS Filter Attributes
        /// <summary>
        /// Hidden flags that the visible settings name through FilterPropertyName via nameof. Each
        /// one tests a single Features bit or combines the others.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool SupportsSensitivityLevel
        {
            get { return SupportedFeatures.HasFlag(Features.SENSLVL); }
        }

        [NodeSetting(Hidden = true)]
        public bool SupportsVisual
        {
            get { return SupportedFeatures.HasFlag(Features.VIS); }
        }

        [NodeSetting(Hidden = true)]
        public bool SupportsAudible
        {
            get { return SupportedFeatures.HasFlag(Features.AUD); }
        }

        [NodeSetting(Hidden = true)]
        public bool SupportsVisualOrAudible
        {
            // True when either alarm mode bit is set. A FeatureMap of 2 (AUD only) still gives
            // true.
            get { return SupportsVisual || SupportsAudible; }
        }

        [NodeSetting(Hidden = true)]
        public bool SupportsAlarmSuppress
        {
            get { return SupportedFeatures.HasFlag(Features.SPRS); }
        }

        [NodeSetting(Hidden = true)]
        public bool SupportsVisualSuppress
        {
            // Needs both VIS and SPRS. A FeatureMap of 5 gives true, but 4 (SPRS alone) gives
            // false.
            get { return SupportsVisual && SupportsAlarmSuppress; }
        }

        [NodeSetting(Hidden = true)]
        public bool SupportsAudibleSuppress
        {
            get { return SupportsAudible && SupportsAlarmSuppress; }
        }

        // Attribute-based conditions
        [NodeSetting(Hidden = true)]
        public bool ReportsDefaultSensitivityLevel
        {
            // Needs the SENSLVL feature bit and also HasAttribute for the DefaultSensitivityLevel
            // id. A device with sensitivity levels that omits this attribute therefore yields
            // false.
            get { return SupportsSensitivityLevel && HasAttribute((uint)AttributeId.DefaultSensitivityLevel); }
        }

        [NodeSetting(Hidden = true)]
        public bool ReportsVisualAlarmEnabled
        {
            // This and ReportsAudibleAlarmEnabled are the filters for the writable
            // IsVisualAlarmEnabled and IsAudibleAlarmEnabled values. They need both the mode's
            // feature bit and the AlarmsEnabled attribute.
            get { return SupportsVisual && HasAttribute((uint)AttributeId.AlarmsEnabled); }
        }

        [NodeSetting(Hidden = true)]
        public bool ReportsAudibleAlarmEnabled
        {
            get { return SupportsAudible && HasAttribute((uint)AttributeId.AlarmsEnabled); }
        }

        [NodeSetting(Hidden = true)]
        public bool ReportsSensorFault
        {
            // Unlike the other Reports* flags, this one depends on no feature bit, only on whether
            // the SensorFault attribute is present.
            get { return HasAttribute((uint)AttributeId.SensorFault); }
        }
        #endregion

        #region BOS Cluster Settings
        [NodeSetting(DisplayName = "Current Sensitivity Level", Description = "Current sensor sensitivity level (0 to SupportedSensitivityLevels-1)", FilterPropertyName = nameof(SupportsSensitivityLevel), FilterPropertyValue = true)]
        public byte CurrentSensitivityLevel
        {
            get => _currentSensitivityLevel;
            // The order is store, notify, then send the new level to the device with
            // WriteAttribute. The value is forwarded without comparing it to
            // SupportedSensitivityLevels. Device reports bypass this setter (see
            // SetAttributeCore), so a reported level is not written back.
            set
            {
                _currentSensitivityLevel = value;
                OnPropertyChanged(nameof(CurrentSensitivityLevel));

                WriteAttribute((uint)AttributeId.CurrentSensitivityLevel, value);
            }
        }

        [NodeSetting(DisplayName = "Supported Sensitivity Levels", ReadOnly = true, Description = "Number of sensitivity levels the sensor supports", FilterPropertyName = nameof(SupportsSensitivityLevel), FilterPropertyValue = true)]
        public byte SupportedSensitivityLevels
        {
            get => _supportedSensitivityLevels;
            // Stores the value and notifies only. Nothing is sent to the device, unlike
            // CurrentSensitivityLevel.
            set
            {
                _supportedSensitivityLevels = value;
                OnPropertyChanged(nameof(SupportedSensitivityLevels));
            }
        }

        [NodeSetting(DisplayName = "Default Sensitivity Level", ReadOnly = true, Description = "Factory default sensitivity level", FilterPropertyName = nameof(ReportsDefaultSensitivityLevel), FilterPropertyValue = true)]
        public byte DefaultSensitivityLevel
        {
            get => _defaultSensitivityLevel;
            set
            {
                _defaultSensitivityLevel = value;
                OnPropertyChanged(nameof(DefaultSensitivityLevel));
            }
        }

        [NodeValue(DisplayName = "Alarms Active", ReadOnly = true, Hidden = true, Description = "Bitmap of currently active alarms")]
        public AlarmModeBitmap AlarmsActive
        {
            get => _alarmsActive;
            // Raises change for IsVisualAlarmActive and IsAudibleAlarmActive as well, because
            // those are computed from this bitmap and have no storage of their own.
            set
            {
                _alarmsActive = value;
                OnPropertyChanged(nameof(IsVisualAlarmActive));
                OnPropertyChanged(nameof(IsAudibleAlarmActive));
                OnPropertyChanged(nameof(AlarmsActive));
            }
        }

        [NodeValue(DisplayName = "Alarms Suppressed", ReadOnly = true, Hidden = true, Description = "Bitmap of currently suppressed alarms")]
        public AlarmModeBitmap AlarmsSuppressed
        {
            get => _alarmsSuppressed;
            // Also notifies the two *Suppressed booleans, which read their bits from this field.
            set
            {
                _alarmsSuppressed = value;
                OnPropertyChanged(nameof(IsVisualAlarmSuppressed));
                OnPropertyChanged(nameof(IsAudibleAlarmSuppressed));
                OnPropertyChanged(nameof(AlarmsSuppressed));
            }
        }

        [NodeSetting(DisplayName = "Alarms Enabled", ReadOnly = true, Hidden = true, Description = "Bitmap of enabled alarm modes")]
        public AlarmModeBitmap AlarmsEnabled
        {
            get => _alarmsEnabled;
            // Only stores the bitmap and notifies its derived booleans. Commands to the device go
            // through the IsVisualAlarmEnabled and IsAudibleAlarmEnabled setters, not through this
            // one.
            set
            {
                _alarmsEnabled = value;
                OnPropertyChanged(nameof(IsVisualAlarmEnabled));
                OnPropertyChanged(nameof(IsAudibleAlarmEnabled));
                OnPropertyChanged(nameof(AlarmsEnabled));
            }
        }

        [NodeSetting(DisplayName = "Alarms Supported", ReadOnly = true, Hidden = true, Description = "Bitmap of alarm modes the sensor supports", FilterPropertyName = nameof(SupportsVisualOrAudible), FilterPropertyValue = true)]
        public AlarmModeBitmap AlarmsSupported
        {
            get => _alarmsSupported;
            // AlarmsSupportedText is derived from this bitmap, so it is notified together with
            // AlarmsSupported.
            set
            {
                _alarmsSupported = value;
                OnPropertyChanged(nameof(AlarmsSupportedText));
                OnPropertyChanged(nameof(AlarmsSupported));
            }
        }

        [NodeSetting(DisplayName = "Alarms Supported", ReadOnly = true, Description = "Alarm modes the sensor supports", FilterPropertyName = nameof(SupportsVisualOrAudible), FilterPropertyValue = true)]
        public string AlarmsSupportedText
        {
            get
            {
                // Text form of AlarmsSupported, computed on every read from the stored bitmap.
                return EnumHelper.GetFlagsDescriptionsString(AlarmsSupported);
            }
        }

        [NodeValue(DisplayName = "Sensor Fault", ReadOnly = true, Hidden = true, Description = "Bitmap indicating sensor faults")]
        public SensorFaultBitmap SensorFault
        {
            get => _sensorFault;
            // HasSensorFault reads the GeneralFault bit of this value, so it is notified here too.
            set
            {
                _sensorFault = value;
                OnPropertyChanged(nameof(HasSensorFault));
                OnPropertyChanged(nameof(SensorFault));
            }
        }

        #endregion

        #region BOS Cluster Computed Settings

        /// <summary>
        /// Read-only booleans that each test one bit of a stored bitmap. Their values change only
        /// when the matching bitmap setter runs.
        /// </summary>
        [NodeValue(DisplayName = "Visual Alarm Active", ReadOnly = true, Description = "Indicates if the visual alarm is currently active", FilterPropertyName = nameof(SupportsVisual), FilterPropertyValue = true, Template = "Alert")]
        public bool IsVisualAlarmActive => AlarmsActive.HasFlag(AlarmModeBitmap.Visual);

        [NodeValue(DisplayName = "Audible Alarm Active", ReadOnly = true, Description = "Indicates if the audible alarm is currently active", FilterPropertyName = nameof(SupportsAudible), FilterPropertyValue = true, Template = "Alert")]
        public bool IsAudibleAlarmActive => AlarmsActive.HasFlag(AlarmModeBitmap.Audible);

        [NodeValue(DisplayName = "Visual Alarm Suppressed", ReadOnly = true, Description = "Indicates if the visual alarm is currently suppressed", FilterPropertyName = nameof(SupportsVisualSuppress), FilterPropertyValue = true, Template = "Label")]
        public bool IsVisualAlarmSuppressed => AlarmsSuppressed.HasFlag(AlarmModeBitmap.Visual);

        [NodeValue(DisplayName = "Audible Alarm Suppressed", ReadOnly = true, Description = "Indicates if the audible alarm is currently suppressed", FilterPropertyName = nameof(SupportsAudibleSuppress), FilterPropertyValue = true, Template = "Label")]
        public bool IsAudibleAlarmSuppressed => AlarmsSuppressed.HasFlag(AlarmModeBitmap.Audible);

        [NodeValue(DisplayName = "Visual Alarm Enabled", Description = "Indicates and controls whether the visual alarm mode is enabled on the device", FilterPropertyName = nameof(ReportsVisualAlarmEnabled), FilterPropertyValue = true, Template = "Enabled")]
        public bool IsVisualAlarmEnabled
        {
            // The getter reads the stored AlarmsEnabled bitmap. The setter only sends
            // EnableDisableAlarm and leaves AlarmsEnabled untouched, so the getter keeps the old
            // bit until the device reports AlarmsEnabled back through SetAttributeCore.
            get => AlarmsEnabled.HasFlag(AlarmModeBitmap.Visual);
            set
            {
                UpdateAlarmsEnabled(visual: value);
                OnPropertyChanged(nameof(IsVisualAlarmEnabled));
            }
        }

        [NodeValue(DisplayName = "Audible Alarm Enabled", Description = "Indicates and controls whether the audible alarm mode is enabled on the device", FilterPropertyName = nameof(ReportsAudibleAlarmEnabled), FilterPropertyValue = true, Template = "Enabled")]
        public bool IsAudibleAlarmEnabled
        {
            // Same flow as IsVisualAlarmEnabled. UpdateAlarmsEnabled fills in the visual half from
            // the current stored bit.
            get => AlarmsEnabled.HasFlag(AlarmModeBitmap.Audible);
            set
            {
                UpdateAlarmsEnabled(audible: value);
                OnPropertyChanged(nameof(IsAudibleAlarmEnabled));
            }
        }

        [NodeValue(DisplayName = "Has Sensor Fault", ReadOnly = true, Description = "Indicates if the sensor is currently reporting a fault", FilterPropertyName = nameof(ReportsSensorFault), FilterPropertyValue = true, Template = "Alert")]
        public bool HasSensorFault => SensorFault.HasFlag(SensorFaultBitmap.GeneralFault);

        #endregion

        #region BOS Node Commands

        [NodeFunction(DisplayName = "Suppress Alarm", Description = "Temporarily suppresses the specified alarms", FilterPropertyName = nameof(SupportsAlarmSuppress), FilterPropertyValue = true)]
        public void SuppressAlarm(AlarmModeBitmap alarmsToSuppress)
        {
            // Sends the SuppressAlarm command by its name with the given bitmap. AlarmsSuppressed
            // is not changed locally; it is updated when a report or AlarmsStateChanged event
            // arrives.
            var command = new SuppressAlarmCommand(alarmsToSuppress);
            SendDeviceCommand(nameof(BooleanStateConfigurationCommandId.SuppressAlarm), command);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Builds the full enabled set, because the command carries both modes at once. A mode
        /// whose argument is null keeps its current stored bit. Example: AlarmsEnabled is
        /// Visual|Audible and IsVisualAlarmEnabled is set to false, so visual is false, audible is
        /// read as true, and the command is sent with Audible only.
        /// </summary>
        private void UpdateAlarmsEnabled(bool? visual = null, bool? audible = null)
        {
            bool visualEnabled = visual ?? IsVisualAlarmEnabled;
            bool audibleEnabled = audible ?? IsAudibleAlarmEnabled;

            // Starts from zero, so the result holds only the Visual and Audible bits chosen below.
            // No other bits from the stored AlarmsEnabled are carried over.
            var alarms = (AlarmModeBitmap)0;

            if (visualEnabled)
            {
                alarms |= AlarmModeBitmap.Visual;
            }

            if (audibleEnabled)
            {
                alarms |= AlarmModeBitmap.Audible;
            }

            var command = new EnableDisableAlarmCommand(alarms);
            SendDeviceCommand(nameof(BooleanStateConfigurationCommandId.EnableDisableAlarm), command);
        }
        #endregion

        #region BOS Overrides

        /// <summary>
        /// Decodes event payloads with To&lt;T&gt;. The `is { }` pattern skips the update when
        /// decoding yields null, leaving the stored state unchanged. Event ids other than the two
        /// known ones throw MatterUnknownClusterEventException.
        /// </summary>
        public override void HandleEvent(uint eventId, JToken data)
        {
            switch ((EventId)eventId)
            {
                case EventId.AlarmsStateChanged:

                    if (data.To<AlarmsStateChangedEvent>() is { } alarmsStateChangedEventData)
                    {
                        AlarmsActive = alarmsStateChangedEventData.AlarmsActive;

                        ForcePropertyChange(nameof(IsVisualAlarmActive));
                        ForcePropertyChange(nameof(IsAudibleAlarmActive));

                        // AlarmsSuppressed is optional in the event payload. When it is absent,
                        // the previously stored suppressed bitmap is kept.
                        if (alarmsStateChangedEventData.AlarmsSuppressed.HasValue)
                        {
                            AlarmsSuppressed = alarmsStateChangedEventData.AlarmsSuppressed.Value;
                            ForcePropertyChange(nameof(IsVisualAlarmSuppressed));
                            ForcePropertyChange(nameof(IsAudibleAlarmSuppressed));
                        }
                    }
                    break;

                case EventId.SensorFault:
                    if (data.To<SensorFaultEvent>() is { } sensorFaultEventEventData)
                    {
                        SensorFault = sensorFaultEventEventData.SensorFault;
                        ForcePropertyChange(nameof(HasSensorFault));
                    }
                    break;

                default:
                    throw new MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");
            }
        }

        /// <summary>
        /// Applies one attribute report by id. Values are converted with Convert.ToByte, or
        /// Convert.ToUInt16 for SensorFault, so a null value becomes 0 and a number outside the
        /// target range throws OverflowException. Unknown ids throw
        /// MatterUnknownAttributeException.
        /// </summary>
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.CurrentSensitivityLevel:
                    // Writes the field rather than the property because the property setter calls
                    // WriteAttribute, which would send the device's own reported value back to it.
                    // ForcePropertyChange then does the notification.
                    _currentSensitivityLevel = Convert.ToByte(value);
                    ForcePropertyChange(nameof(CurrentSensitivityLevel));
                    break;

                case AttributeId.SupportedSensitivityLevels:
                    SupportedSensitivityLevels = Convert.ToByte(value);
                    break;

                case AttributeId.DefaultSensitivityLevel:
                    DefaultSensitivityLevel = Convert.ToByte(value);
                    break;

                case AttributeId.AlarmsActive:
                    // These setters already raise OnPropertyChanged for the derived booleans, and
                    // the ForcePropertyChange calls are made in addition to that.
                    AlarmsActive = (AlarmModeBitmap)Convert.ToByte(value);
                    ForcePropertyChange(nameof(IsVisualAlarmActive));
                    ForcePropertyChange(nameof(IsAudibleAlarmActive));
                    break;

                case AttributeId.AlarmsSuppressed:
                    AlarmsSuppressed = (AlarmModeBitmap)Convert.ToByte(value);
                    ForcePropertyChange(nameof(IsVisualAlarmSuppressed));
                    ForcePropertyChange(nameof(IsAudibleAlarmSuppressed));
                    break;

                case AttributeId.AlarmsEnabled:
                    AlarmsEnabled = (AlarmModeBitmap)Convert.ToByte(value);
                    ForcePropertyChange(nameof(IsVisualAlarmEnabled));
                    ForcePropertyChange(nameof(IsAudibleAlarmEnabled));
                    break;

                case AttributeId.AlarmsSupported:
                    AlarmsSupported = (AlarmModeBitmap)Convert.ToByte(value);
                    break;

                case AttributeId.SensorFault:
                    // SensorFault is the one 16-bit bitmap here, hence ToUInt16 instead of ToByte.
                    SensorFault = (SensorFaultBitmap)Convert.ToUInt16(value);
                    ForcePropertyChange(nameof(HasSensorFault));
                    break;

                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }

        #endregion

        #region Private Enums

        /// <summary>
        /// Bit values match the FeatureMap bits read by SupportedFeatures. The Description texts
        /// are what FeaturesString is built from.
        /// </summary>
        [Flags]
        private enum Features
        {
            [Description("Visual")]
            VIS = 1,
            [Description("Audible")]
            AUD = 2,
            [Description("Alarm Suppress")]
            SPRS = 4,
            [Description("Sensitivity Level")]
            SENSLVL = 8
        }

        /// <summary>
        /// Attribute ids within this cluster. SetAttributeCore and HasAttribute use them after a
        /// cast from or to uint.
        /// </summary>
        private enum AttributeId
        {
            CurrentSensitivityLevel = 0x0, SupportedSensitivityLevels = 0x1, DefaultSensitivityLevel = 0x2,
            AlarmsActive = 0x3, AlarmsSuppressed = 0x4, AlarmsEnabled = 0x5, AlarmsSupported = 0x6,
            SensorFault = 0x7
        }

        private enum EventId
        {
            AlarmsStateChanged = 0x0, SensorFault = 0x1
        }
        #endregion
    }
}
