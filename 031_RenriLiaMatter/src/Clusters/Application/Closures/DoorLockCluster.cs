/*
 * Mirrors one Matter door lock cluster and carries its commands. Attribute reports enter through
 * SetAttributeCore, which converts the raw value and then either stores it in a backing field or
 * updates the Mode of an existing BOSEnum. It then raises a property change through a setter or
 * through ForcePropertyChange. Command methods build a request object and pass it to
 * SendDeviceCommand under a string name, and HandleSuccessResponse later switches on that same
 * name; device events arrive in HandleEvent, which logs the known ones and throws on any other ID.
 * Writable settings keep nothing locally: their setters call WriteAttribute, and the getter
 * returns the new value only after the matching report reaches SetAttributeCore. FeatureMap, read
 * as Features flags, together with HasAttribute and HasCommand, drives the hidden Supports and
 * Reports properties that the Filter settings name by string.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Log.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Bitmaps.DoorLock;
using RenriLia.Matter.Models.Commands.DoorLock.Request;
using RenriLia.Matter.Models.Commands.DoorLock.Response;
using RenriLia.Matter.Models.Enums.DoorLock;
using RenriLia.Matter.Models.Events.DoorLock;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.DoorLock;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace RenriLia.Matter.Clusters.Application.Closures
{
    /// <summary>
    /// Holds the lock's last reported attribute values in private fields behind notifying
    /// properties, and exposes the cluster's commands as NodeFunction methods. Properties come in
    /// three kinds. Read-only mirrors have setters that store and notify. Write-through settings
    /// have setters that call WriteAttribute and leave the field alone. Derived text and bool
    /// properties are computed on every get and have no setter.
    /// </summary>
    [Serializable]
    public class DoorLockCluster : ClusterBase
    {
        /// <summary>
        /// Bit flags decoded from the cluster's feature map; each member is a distinct power of
        /// two, so several can share one value. For example, a FeatureMap of 257 is 256 + 1, which
        /// decodes to USR | PIN: SupportsUser and SupportsPIN are true, and SupportsNotUSRAndPIN is
        /// false. A FeatureMap of 3 sets both PIN and RID, so SupportsPINOrRFID is true either way.
        /// </summary>
        [Flags]
        private enum Features
        {
            [Description("PIN Credential")]
            PIN = 1,
            [Description("RFID Credential")]
            RID = 2,
            [Description("Finger Credentials")]
            FGP = 4,
            [Description("Logging")]
            LOG = 8,
            [Description("Week Day Access Schedules")]
            WDSCH = 16,
            [Description("Door Position Sensor")]
            DPS = 32,
            [Description("Face Credentials")]
            FACE = 64,
            [Description("Credentials Over-The-Air Access")]
            COTA = 128,
            [Description("User")]
            USR = 256,
            [Description("Notification")]
            NOT = 512,
            [Description("Year Day Access Schedules")]
            YDSCH = 1024,
            [Description("Holiday Schedules")]
            HDSCH = 2048,
            [Description("Unbolting")]
            UBOLT = 4096,
            [Description("Aliro Provisioning")]
            ALIRO = 8192,
            [Description("Aliro BLE UWB")]
            ALBU = 16384
        }

        /// <summary>
        /// Numeric attribute IDs. SetAttributeCore casts the incoming uint straight to this enum,
        /// so an ID with no member, such as 7, falls to the default branch and throws
        /// MatterUnknownAttributeException. The same numbers are cast back to uint for HasAttribute
        /// and for WriteAttribute. A wrong value here therefore breaks reading, filtering and
        /// writing of that attribute together.
        /// </summary>
        private enum AttributeId
        {
            LockState = 0,
            LockType = 1,
            ActuatorEnabled = 2,
            DoorState = 3,
            DoorOpenEvents = 4,
            DoorClosedEvents = 5,
            OpenPeriod = 6,
            NumberOfTotalUsersSupported = 17,
            NumberOfPINUsersSupported = 18,
            NumberOfRFIDUsersSupported = 19,
            NumberOfWeekDaySchedulesSupportedPerUser = 20,
            NumberOfYearDaySchedulesSupportedPerUser = 21,
            NumberOfHolidaySchedulesSupported = 22,
            MaxPINCodeLength = 23,
            MinPINCodeLength = 24,
            MaxRFIDCodeLength = 25,
            MinRFIDCodeLength = 26,
            CredentialRulesSupport = 27,
            NumberOfCredentialsSupportedPerUser = 28,
            Language = 33,
            LEDSettings = 34,
            AutoRelockTime = 35,
            SoundVolume = 36,
            OperatingMode = 37,
            SupportedOperatingModes = 38,
            DefaultConfigurationRegister = 39,
            EnableLocalProgramming = 40,
            EnableOneTouchLocking = 41,
            EnableInsideStatusLED = 42,
            EnablePrivacyModeButton = 43,
            LocalProgrammingFeatures = 44,
            WrongCodeEntryLimit = 48,
            UserCodeTemporaryDisableTime = 49,
            SendPINOverTheAir = 50,
            RequirePINforRemoteOperation = 51,
            SecurityLevel = 52,
            ExpiringUserTimeout = 53,
            AlarmMask = 64,
            AliroReaderVerificationKey = 128,
            AliroReaderGroupIdentifier = 129,
            AliroReaderGroupSubIdentifier = 130,
            AliroExpeditedTransactionSupportedProtocolVersions = 131,
            AliroGroupResolvingKey = 132,
            AliroSupportedBLEUWBProtocolVersions = 133,
            AliroBLEAdvertisingVersion = 134,
            NumberOfAliroCredentialIssuerKeysSupported = 135,
            NumberOfAliroEndpointKeysSupported = 136
        }

        /// <summary>
        /// Numeric command IDs. In this class only UnlockWithTimeout is looked up, through
        /// HasCommand in AcceptsUnlockWithTimeout. The command methods identify their requests to
        /// SendDeviceCommand by a string name and a request object instead.
        /// </summary>
        private enum CommandId
        {
            LockDoor = 0,
            UnlockDoor = 1,
            Toggle = 2,
            UnlockWithTimeout = 3,
            SetPINCode = 5,
            GetPINCode = 6,
            ClearPINCode = 7,
            ClearAllPINCodes = 8,
            SetUserStatus = 9,
            GetUserStatus = 10,
            SetWeekDaySchedule = 11,
            GetWeekDaySchedule = 12,
            ClearWeekDaySchedule = 13,
            SetYearDaySchedule = 14,
            GetYearDaySchedule = 15,
            ClearYearDaySchedule = 16,
            SetHolidaySchedule = 17,
            GetHolidaySchedule = 18,
            ClearHolidaySchedule = 19,
            SetUserType = 20,
            GetUserType = 21,
            SetRFIDCode = 22,
            GetRFIDCode = 23,
            ClearRFIDCode = 24,
            ClearAllRFIDCodes = 25,
            SetUser = 26,
            GetUser = 27,
            ClearUser = 29,
            SetCredential = 34,
            GetCredentialStatus = 36,
            ClearCredential = 38,
            UnboltDoor = 39,
            SetAliroReaderConfig = 40,
            ClearAliroReaderConfig = 41
        }

        /// <summary>
        /// IDs that HandleEvent matches after casting the incoming uint. Each of IDs 0 through 4
        /// has a branch that converts and logs the event; any other ID, for example 5, reaches the
        /// default branch and throws MatterUnknownClusterEventException.
        /// </summary>
        private enum EventId
        {
            DoorLockAlarm = 0,
            DoorStateChange = 1,
            LockOperation = 2,
            LockOperationError = 3,
            LockUserChange = 4
        }

        private enum StatusCode
        {
            DUPLICATE = 2,
            OCCUPIED = 3
        }

        /// <summary>
        /// Names the same ten commands for which HandleSuccessResponse converts the success result
        /// into a response type; every other command name there is accepted without reading the
        /// result. Members are numbered implicitly from 0 in declaration order, so their values do
        /// not line up with CommandId.
        /// </summary>
        private enum RespondableCommand
        {
            GetPINCode,
            GetUserStatus,
            GetUserType,
            GetWeekDaySchedule,
            GetYearDaySchedule,
            GetHolidaySchedule,
            GetRFIDCode,
            GetUser,
            SetCredential,
            GetCredentialStatus
        }

        /// <summary>
        /// Reinterprets the base class's FeatureMap as Features on every read, so each Supports
        /// property follows the current FeatureMap instead of a cached copy. Bits with no Features
        /// member survive the cast but match no HasFlag test.
        /// </summary>
        private Features SupportedFeatures
        {
            get { return (Features)FeatureMap; }
        }

        /// <summary>
        /// Created with its enum type up front so that SetAttributeCore can set Mode on this
        /// instance without a null check. A null LockState report stores Mode -1.
        /// </summary>
        private BOSEnum _lockState = new BOSEnum(typeof(LockStateEnum));
        private LockTypeEnum _lockType;
        private bool _actuatorEnabled;
        /// <summary>
        /// Same in-place pattern as _lockState, but tied to DoorStateEnum; SetAttributeCore writes
        /// its Mode and stores -1 for a null report.
        /// </summary>
        private BOSEnum _doorState = new BOSEnum(typeof(DoorStateEnum));

        private uint _doorOpenEvents;
        private uint _doorClosedEvents;
        private ushort _openPeriod;
        /// <summary>
        /// Starts as an empty string, but a null Language report stores null because
        /// SetAttributeCore uses a plain (string) cast.
        /// </summary>
        private string _language = string.Empty;
        /// <summary>
        /// _ledSettings, _autoRelockTime and _soundVolume back write-through properties. Their
        /// setters only call WriteAttribute, so within this class these fields change only inside
        /// SetAttributeCore, when the device reports the attribute.
        /// </summary>
        private LEDSettingEnum _ledSettings;
        private uint _autoRelockTime;
        private SoundVolumeEnum _soundVolume;
        /// <summary>
        /// SetAttributeCore sets Mode on this same instance. The OperatingMode setter sends a write
        /// and never replaces the instance, so this object lives as long as the cluster unless
        /// something else assigns the field.
        /// </summary>
        private BOSEnum _operatingMode = new BOSEnum(typeof(OperatingModeEnum));
        private OperatingModesBitmap _supportedOperatingModes;
        private ConfigurationRegisterBitmap _defaultConfigurationRegister;

        /// <summary>
        /// Backing fields for the four enable switches. As with the fields above, their property
        /// setters send writes and only SetAttributeCore assigns them.
        /// </summary>
        private bool _enableLocalProgramming;
        private bool _enableOneTouchLocking;
        private bool _enableInsideStatusLED;
        private bool _enablePrivacyModeButton;
        private LocalProgrammingFeaturesBitmap _localProgrammingFeatures;

        /// <summary>
        /// These two hold the device's reported byte as is, including 0, even though their setters
        /// never send a value below 1.
        /// </summary>
        private byte _wrongCodeEntryLimit;
        private byte _userCodeTemporaryDisableTime;
        private bool _sendPINOverTheAir;
        private bool _requirePINforRemoteOperation;
        /// <summary>
        /// Capability counts and code length limits reported by the device. Each is a byte or a
        /// ushort, so the Convert calls in SetAttributeCore throw OverflowException when a report
        /// exceeds the field's range, for example 300 into a byte field.
        /// </summary>
        private ushort _numberOfTotalUsersSupported;
        private ushort _numberOfPINUsersSupported;
        private ushort _numberOfRFIDUsersSupported;
        private byte _numberOfWeekDaySchedulesSupportedPerUser;
        private byte _numberOfYearDaySchedulesSupportedPerUser;
        private byte _numberOfHolidaySchedulesSupported;
        private ushort _expiringUserTimeout;
        private byte _maxPINCodeLength;
        private byte _minPINCodeLength;
        private byte _maxRFIDCodeLength;
        private byte _minRFIDCodeLength;

        private CredentialRulesBitmap _credentialRulesSupport;
        private byte _numberOfCredentialsSupportedPerUser;

        private AlarmMaskBitmap _alarmMask;

        /// <summary>
        /// Aliro key and identifier text, stored as received. They start empty and afterwards take
        /// whatever string, or null, SetAttributeCore casts from the report.
        /// </summary>
        private string _aliroReaderVerificationKey = string.Empty;
        private string _aliroReaderGroupIdentifier = string.Empty;
        private string _aliroReaderGroupSubIdentifier = string.Empty;
        /// <summary>
        /// Starts as an empty list. Each report replaces it with a freshly built list instead of
        /// clearing this one, so code that still holds the old reference keeps the old contents.
        /// </summary>
        private List<string> _aliroExpeditedTransactionSupportedProtocolVersions = new List<string>();
        private string _aliroGroupResolvingKey = string.Empty;
        /// <summary>
        /// Same replace-on-report behaviour as the expedited transaction list above.
        /// </summary>
        private List<string> _aliroSupportedBLEUWBProtocolVersions = new List<string>();
        private byte _aliroBLEAdvertisingVersion;
        private ushort _numberOfAliroCredentialIssuerKeysSupported;
        private ushort _numberOfAliroEndpointKeysSupported;

        /// <summary>
        /// Passes ClusterId.DOOR_LOCK, the display name and the caller's attribute values straight
        /// to ClusterBase; nothing else is set here.
        /// </summary>
        public DoorLockCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.DOOR_LOCK, "Door Lock", attributeValueObjects) { }

        /// <summary>
        /// Calls the base's parameterless constructor, so no cluster ID, name or attribute list is
        /// supplied by this overload.
        /// </summary>
        public DoorLockCluster() : base() { }

        /// <summary>
        /// Fixed at 9 by this class; it does not come from any device report.
        /// </summary>
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 9;

        /// <summary>
        /// Rebuilt from SupportedFeatures by EnumHelper.GetFlagsDescriptionsString on every read,
        /// so it follows FeatureMap without any change notification of its own.
        /// </summary>
        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString
        {
            get { return EnumHelper.GetFlagsDescriptionsString(SupportedFeatures); }
        }

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType
        {
            get { return ClusterType.Application; }
        }

        /// <summary>
        /// Each SupportsX property tests one Features bit of the live FeatureMap. They are Hidden.
        /// The FilterPropertyName strings on the settings, values and functions below refer to them
        /// by name, so renaming one of these properties means changing those strings as well.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool SupportsPIN
        {
            get { return SupportedFeatures.HasFlag(Features.PIN); }
        }

        [NodeSetting(Hidden = true)]
        public bool SupportsRFID
        {
            get { return SupportedFeatures.HasFlag(Features.RID); }
        }

        [NodeSetting(Hidden = true)]
        public bool SupportsFinger
        {
            get { return SupportedFeatures.HasFlag(Features.FGP); }
        }

        [NodeSetting(Hidden = true)]
        public bool SupportsLogging
        {
            get { return SupportedFeatures.HasFlag(Features.LOG); }
        }

        [NodeSetting(Hidden = true)]
        public bool SupportsWeekDaySchedules
        {
            get { return SupportedFeatures.HasFlag(Features.WDSCH); }
        }

        [NodeSetting(Hidden = true)]
        public bool SupportsDoorPositionSensor
        {
            get { return SupportedFeatures.HasFlag(Features.DPS); }
        }

        [NodeSetting(Hidden = true)]
        public bool SupportsFace
        {
            get { return SupportedFeatures.HasFlag(Features.FACE); }
        }

        [NodeSetting(Hidden = true)]
        public bool SupportsCredentialsOTA
        {
            get { return SupportedFeatures.HasFlag(Features.COTA); }
        }

        [NodeSetting(Hidden = true)]
        public bool SupportsUser
        {
            get { return SupportedFeatures.HasFlag(Features.USR); }
        }

        [NodeSetting(Hidden = true)]
        public bool SupportsNotification
        {
            get { return SupportedFeatures.HasFlag(Features.NOT); }
        }

        [NodeSetting(Hidden = true)]
        public bool SupportsYearDaySchedules
        {
            get { return SupportedFeatures.HasFlag(Features.YDSCH); }
        }

        [NodeSetting(Hidden = true)]
        public bool SupportsHolidaySchedules
        {
            get { return SupportedFeatures.HasFlag(Features.HDSCH); }
        }

        [NodeSetting(Hidden = true)]
        public bool SupportsUnbolting
        {
            get { return SupportedFeatures.HasFlag(Features.UBOLT); }
        }

        [NodeSetting(Hidden = true)]
        public bool SupportsAliro
        {
            get { return SupportedFeatures.HasFlag(Features.ALIRO); }
        }

        [NodeSetting(Hidden = true)]
        public bool SupportsAliroBLEUWB
        {
            get { return SupportedFeatures.HasFlag(Features.ALBU); }
        }

        /// <summary>
        /// True when either credential bit is set: PIN alone (1), RFID alone (2) or both (3) all
        /// count. It is the filter on WrongCodeEntryLimit and UserCodeTemporaryDisableTime.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool SupportsPINOrRFID
        {
            get { return SupportsPIN || SupportsRFID; }
        }

        /// <summary>
        /// Needs both bits at once, 128 and 1; a FeatureMap of 129 makes it true, while 128 or 1
        /// alone does not. It filters RequirePINforRemoteOperation.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool SupportsCOTAAndPIN
        {
            get { return SupportsCredentialsOTA && SupportsPIN; }
        }

        /// <summary>
        /// True only when PIN is set and USR is clear. For example, a FeatureMap of 1 gives true
        /// and 257 gives false. ReportsSendPINOverTheAir builds on it.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool SupportsNotUSRAndPIN
        {
            get { return !SupportsUser && SupportsPIN; }
        }

        /// <summary>
        /// The three door-position Reports properties require both the DPS bit and HasAttribute on
        /// their own ID. A lock with DPS that does not list DoorOpenEvents therefore gets false
        /// here.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ReportsDoorOpenEvents
        {
            get { return SupportsDoorPositionSensor && HasAttribute((uint)AttributeId.DoorOpenEvents); }
        }

        [NodeSetting(Hidden = true)]
        public bool ReportsDoorClosedEvents
        {
            get { return SupportsDoorPositionSensor && HasAttribute((uint)AttributeId.DoorClosedEvents); }
        }

        [NodeSetting(Hidden = true)]
        public bool ReportsOpenPeriod
        {
            get { return SupportsDoorPositionSensor && HasAttribute((uint)AttributeId.OpenPeriod); }
        }

        /// <summary>
        /// From here on, the Reports properties depend only on HasAttribute and use no feature bit.
        /// The exception is ReportsSendPINOverTheAir, which also requires SupportsNotUSRAndPIN.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ReportsLanguage
        {
            get { return HasAttribute((uint)AttributeId.Language); }
        }

        [NodeSetting(Hidden = true)]
        public bool ReportsLEDSettings
        {
            get { return HasAttribute((uint)AttributeId.LEDSettings); }
        }

        [NodeSetting(Hidden = true)]
        public bool ReportsAutoRelockTime
        {
            get { return HasAttribute((uint)AttributeId.AutoRelockTime); }
        }

        [NodeSetting(Hidden = true)]
        public bool ReportsSoundVolume
        {
            get { return HasAttribute((uint)AttributeId.SoundVolume); }
        }

        [NodeSetting(Hidden = true)]
        public bool ReportsEnableLocalProgramming
        {
            get { return HasAttribute((uint)AttributeId.EnableLocalProgramming); }
        }

        [NodeSetting(Hidden = true)]
        public bool ReportsEnableOneTouchLocking
        {
            get { return HasAttribute((uint)AttributeId.EnableOneTouchLocking); }
        }

        [NodeSetting(Hidden = true)]
        public bool ReportsEnableInsideStatusLED
        {
            get { return HasAttribute((uint)AttributeId.EnableInsideStatusLED); }
        }

        [NodeSetting(Hidden = true)]
        public bool ReportsEnablePrivacyModeButton
        {
            get { return HasAttribute((uint)AttributeId.EnablePrivacyModeButton); }
        }

        /// <summary>
        /// Needs three conditions together: the PIN bit set, the USR bit clear, and attribute 50
        /// present.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool ReportsSendPINOverTheAir
        {
            get { return SupportsNotUSRAndPIN && HasAttribute((uint)AttributeId.SendPINOverTheAir); }
        }

        [NodeSetting(Hidden = true)]
        public bool ReportsLocalProgrammingFeatures
        {
            get { return HasAttribute((uint)AttributeId.LocalProgrammingFeatures); }
        }

        [NodeSetting(Hidden = true)]
        public bool ReportsAlarmMask
        {
            get { return HasAttribute((uint)AttributeId.AlarmMask); }
        }

        /// <summary>
        /// Tested against the device's command list through HasCommand rather than a feature bit.
        /// It is the filter named on the UnlockWithTimeout function.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public bool AcceptsUnlockWithTimeout
        {
            get { return HasCommand((uint)CommandId.UnlockWithTimeout); }
        }

        /// <summary>
        /// The setter replaces the BOSEnum and notifies, but SetAttributeCore does not use it.
        /// Reports change Mode on the existing object and then call ForcePropertyChange, because
        /// the instance reference does not change.
        /// </summary>
        [NodeValue(DisplayName = "Lock State", Description = "Indicates the current lock state of the device.", ReadOnly = true)]
        public BOSEnum LockState
        {
            get { return _lockState; }
            set
            {
                _lockState = value;
                OnPropertyChanged("LockState");
            }
        }

        /// <summary>
        /// Read-only mirror: the setter stores and notifies. SetAttributeCore assigns it with the
        /// report narrowed to a byte and cast to LockTypeEnum.
        /// </summary>
        [NodeSetting(DisplayName = "Lock Type", Description = "Indicates the type of lock mechanism.", ReadOnly = true)]
        public LockTypeEnum LockType
        {
            get { return _lockType; }
            set
            {
                _lockType = value;
                OnPropertyChanged("LockType");
            }
        }

        /// <summary>
        /// Assigned through the setter from Convert.ToBoolean, so a null report reads as false.
        /// </summary>
        [NodeSetting(DisplayName = "Actuator Enabled", Description = "Indicates whether the lock motor is fully powered.", ReadOnly = true)]
        public bool ActuatorEnabled
        {
            get { return _actuatorEnabled; }
            set
            {
                _actuatorEnabled = value;
                OnPropertyChanged("ActuatorEnabled");
            }
        }

        /// <summary>
        /// Filtered by SupportsDoorPositionSensor. It is updated in place like LockState, with Mode
        /// -1 for a null report.
        /// </summary>
        [NodeValue(DisplayName = "Door State", Description = "Indicates the current state of the door (open, closed, etc.).", ReadOnly = true, FilterPropertyName = "SupportsDoorPositionSensor", FilterPropertyValue = true)]
        public BOSEnum DoorState
        {
            get { return _doorState; }
            set
            {
                _doorState = value;
                OnPropertyChanged("DoorState");
            }
        }

        /// <summary>
        /// Filtered by ReportsDoorOpenEvents, so both the DPS bit and the attribute must be
        /// present. A null report becomes 0 through Convert.ToUInt32.
        /// </summary>
        [NodeValue(DisplayName = "Door Open Events", Description = "Indicates the number of times the door has been opened.", ReadOnly = true, FilterPropertyName = "ReportsDoorOpenEvents", FilterPropertyValue = true, Template = "Label")]
        public uint DoorOpenEvents
        {
            get { return _doorOpenEvents; }
            set
            {
                _doorOpenEvents = value;
                OnPropertyChanged("DoorOpenEvents");
            }
        }

        [NodeValue(DisplayName = "Door Closed Events", Description = "Indicates the number of times the door has been closed.", ReadOnly = true, FilterPropertyName = "ReportsDoorClosedEvents", FilterPropertyValue = true, Template = "Label")]
        public uint DoorClosedEvents
        {
            get { return _doorClosedEvents; }
            set
            {
                _doorClosedEvents = value;
                OnPropertyChanged("DoorClosedEvents");
            }
        }

        /// <summary>
        /// Stored as a ushort, so Convert.ToUInt16 rejects reports above 65535 with
        /// OverflowException.
        /// </summary>
        [NodeValue(DisplayName = "Open Period", Description = "Indicates the number of minutes the door has been open since the last time it transitioned from closed to open.", ReadOnly = true, FilterPropertyName = "ReportsOpenPeriod", FilterPropertyValue = true, Template = "Minute")]
        public ushort OpenPeriod
        {
            get { return _openPeriod; }
            set
            {
                _openPeriod = value;
                OnPropertyChanged("OpenPeriod");
            }
        }

        /// <summary>
        /// Hidden capability value behind SupportsUser. SetAttributeCore assigns it through this
        /// setter, which stores and notifies and does not write to the device.
        /// </summary>
        [NodeSetting(DisplayName = "Number of Total Users Supported", Description = "Indicates the maximum number of users supported by the lock.", ReadOnly = true, Hidden = true, FilterPropertyName = "SupportsUser", FilterPropertyValue = true)]
        public ushort NumberOfTotalUsersSupported
        {
            get { return _numberOfTotalUsersSupported; }
            set
            {
                _numberOfTotalUsersSupported = value;
                OnPropertyChanged("NumberOfTotalUsersSupported");
            }
        }

        [NodeSetting(DisplayName = "Number of PIN Users Supported", Description = "Indicates the number of PIN users supported by the lock.", ReadOnly = true, Hidden = true, FilterPropertyName = "SupportsPIN", FilterPropertyValue = true)]
        public ushort NumberOfPINUsersSupported
        {
            get { return _numberOfPINUsersSupported; }
            set
            {
                _numberOfPINUsersSupported = value;
                OnPropertyChanged("NumberOfPINUsersSupported");
            }
        }

        [NodeSetting(DisplayName = "Number of RFID Users Supported", Description = "Indicates the number of RFID users supported by the lock.", ReadOnly = true, Hidden = true, FilterPropertyName = "SupportsRFID", FilterPropertyValue = true)]
        public ushort NumberOfRFIDUsersSupported
        {
            get { return _numberOfRFIDUsersSupported; }
            set
            {
                _numberOfRFIDUsersSupported = value;
                OnPropertyChanged("NumberOfRFIDUsersSupported");
            }
        }

        [NodeSetting(DisplayName = "Number of Week Day Schedules Supported Per User", Description = "Indicates the number of week day schedules supported per user.", ReadOnly = true, Hidden = true, FilterPropertyName = "SupportsWeekDaySchedules", FilterPropertyValue = true)]
        public byte NumberOfWeekDaySchedulesSupportedPerUser
        {
            get { return _numberOfWeekDaySchedulesSupportedPerUser; }
            set
            {
                _numberOfWeekDaySchedulesSupportedPerUser = value;
                OnPropertyChanged("NumberOfWeekDaySchedulesSupportedPerUser");
            }
        }

        [NodeSetting(DisplayName = "Number of Year Day Schedules Supported Per User", Description = "Indicates the number of year day schedules supported per user.", ReadOnly = true, Hidden = true, FilterPropertyName = "SupportsYearDaySchedules", FilterPropertyValue = true)]
        public byte NumberOfYearDaySchedulesSupportedPerUser
        {
            get { return _numberOfYearDaySchedulesSupportedPerUser; }
            set
            {
                _numberOfYearDaySchedulesSupportedPerUser = value;
                OnPropertyChanged("NumberOfYearDaySchedulesSupportedPerUser");
            }
        }

        [NodeSetting(DisplayName = "Number of Holiday Schedules Supported", Description = "Indicates the number of holiday schedules supported by the lock.", ReadOnly = true, Hidden = true, FilterPropertyName = "SupportsHolidaySchedules", FilterPropertyValue = true)]
        public byte NumberOfHolidaySchedulesSupported
        {
            get { return _numberOfHolidaySchedulesSupported; }
            set
            {
                _numberOfHolidaySchedulesSupported = value;
                OnPropertyChanged("NumberOfHolidaySchedulesSupported");
            }
        }

        [NodeSetting(DisplayName = "Max PIN Code Length", Description = "Indicates the maximum length in bytes of a PIN code.", ReadOnly = true, FilterPropertyName = "SupportsPIN", FilterPropertyValue = true)]
        public byte MaxPINCodeLength
        {
            get { return _maxPINCodeLength; }
            set
            {
                _maxPINCodeLength = value;
                OnPropertyChanged("MaxPINCodeLength");
            }
        }

        [NodeSetting(DisplayName = "Min PIN Code Length", Description = "Indicates the minimum length in bytes of a PIN code.", ReadOnly = true, FilterPropertyName = "SupportsPIN", FilterPropertyValue = true)]
        public byte MinPINCodeLength
        {
            get { return _minPINCodeLength; }
            set
            {
                _minPINCodeLength = value;
                OnPropertyChanged("MinPINCodeLength");
            }
        }

        [NodeSetting(DisplayName = "Max RFID Code Length", Description = "Indicates the maximum length in bytes of an RFID code.", ReadOnly = true, FilterPropertyName = "SupportsRFID", FilterPropertyValue = true)]
        public byte MaxRFIDCodeLength
        {
            get { return _maxRFIDCodeLength; }
            set
            {
                _maxRFIDCodeLength = value;
                OnPropertyChanged("MaxRFIDCodeLength");
            }
        }

        [NodeSetting(DisplayName = "Min RFID Code Length", Description = "Indicates the minimum length in bytes of an RFID code.", ReadOnly = true, FilterPropertyName = "SupportsRFID", FilterPropertyValue = true)]
        public byte MinRFIDCodeLength
        {
            get { return _minRFIDCodeLength; }
            set
            {
                _minRFIDCodeLength = value;
                OnPropertyChanged("MinRFIDCodeLength");
            }
        }

        /// <summary>
        /// The setter also raises a change for CredentialRulesSupportText, because that text is
        /// computed from this bitmap on each read and has no setter that could notify for itself.
        /// </summary>
        [NodeSetting(DisplayName = "Credential Rules Support", Description = "Indicates the credential rule types supported by the lock.", ReadOnly = true, Hidden = true, FilterPropertyName = "SupportsUser", FilterPropertyValue = true)]
        public CredentialRulesBitmap CredentialRulesSupport
        {
            get { return _credentialRulesSupport; }
            set
            {
                _credentialRulesSupport = value;
                OnPropertyChanged("CredentialRulesSupportText");
                OnPropertyChanged("CredentialRulesSupport");
            }
        }

        /// <summary>
        /// Visible text form of the hidden bitmap above. SetAttributeCore fills the bitmap from a
        /// single byte, so a report above 255 throws OverflowException instead of being stored.
        /// </summary>
        [NodeSetting(DisplayName = "Credential Rules Support", Description = "Indicates the credential rule types supported by the lock.", ReadOnly = true, FilterPropertyName = "SupportsUser", FilterPropertyValue = true)]
        public string CredentialRulesSupportText
        {
            get { return EnumHelper.GetFlagsDescriptionsString(CredentialRulesSupport); }
        }

        [NodeSetting(DisplayName = "Number of Credentials Supported Per User", Description = "Indicates the number of credentials supported per user.", ReadOnly = true, Hidden = true, FilterPropertyName = "SupportsUser", FilterPropertyValue = true)]
        public byte NumberOfCredentialsSupportedPerUser
        {
            get { return _numberOfCredentialsSupportedPerUser; }
            set
            {
                _numberOfCredentialsSupportedPerUser = value;
                OnPropertyChanged("NumberOfCredentialsSupportedPerUser");
            }
        }

        /// <summary>
        /// Assigned by a plain (string) cast in SetAttributeCore, so a non-string report throws
        /// InvalidCastException and a null report stores null.
        /// </summary>
        [NodeSetting(DisplayName = "Language", Description = "Indicates the current language used on the lock display in 3-character ISO 639-3 format.", ReadOnly = true, FilterPropertyName = "ReportsLanguage", FilterPropertyValue = true)]
        public string Language
        {
            get { return _language; }
            set
            {
                _language = value;
                OnPropertyChanged("Language");
            }
        }

        /// <summary>
        /// Write-through setting: the setter narrows the enum to a byte and passes it to
        /// WriteAttribute, leaving _ledSettings unchanged. Reading LEDSettings right after setting
        /// it still returns the old value until the device reports attribute 34 back into
        /// SetAttributeCore.
        /// </summary>
        [NodeSetting(DisplayName = "LED Settings", Description = "Indicates the LED setting configuration.", FilterPropertyName = "ReportsLEDSettings", FilterPropertyValue = true)]
        public LEDSettingEnum LEDSettings
        {
            get { return _ledSettings; }
            set
            {
                WriteAttribute((uint)AttributeId.LEDSettings, (byte)value);

                OnPropertyChanged("LEDSettings");
            }
        }

        /// <summary>
        /// Same write-through pattern, sending the uint unchanged. SetAttributeCore later puts the
        /// reported value into _autoRelockTime directly so that the value is not written again.
        /// </summary>
        [NodeSetting(DisplayName = "Auto Relock Time", Description = "Indicates the number of seconds to wait after unlocking before automatically relocking.", FilterPropertyName = "ReportsAutoRelockTime", FilterPropertyValue = true)]
        public uint AutoRelockTime
        {
            get { return _autoRelockTime; }
            set
            {
                WriteAttribute((uint)AttributeId.AutoRelockTime, value);

                OnPropertyChanged("AutoRelockTime");
            }
        }

        /// <summary>
        /// Sends the enum's numeric value narrowed to a byte. The getter keeps the last reported
        /// value until a new report arrives.
        /// </summary>
        [NodeSetting(DisplayName = "Sound Volume", Description = "Indicates the sound volume setting of the lock.", FilterPropertyName = "ReportsSoundVolume", FilterPropertyValue = true)]
        public SoundVolumeEnum SoundVolume
        {
            get { return _soundVolume; }
            set
            {
                WriteAttribute((uint)AttributeId.SoundVolume, (byte)value);

                OnPropertyChanged("SoundVolume");
            }
        }

        /// <summary>
        /// The setter sends only the incoming BOSEnum's Mode narrowed to a byte; it neither keeps
        /// that object nor touches _operatingMode. For example, assigning a BOSEnum whose Mode is 2
        /// writes 2, and OperatingMode keeps returning the old instance with its old Mode until the
        /// report arrives.
        /// </summary>
        [NodeValue(DisplayName = "Operating Mode", Description = "Indicates the current operating mode of the lock.")]
        public BOSEnum OperatingMode
        {
            get { return _operatingMode; }
            set
            {
                WriteAttribute((uint)AttributeId.OperatingMode, (byte)value.Mode);
                OnPropertyChanged("OperatingMode");
            }
        }

        [NodeSetting(DisplayName = "Supported Operating Modes", Description = "Indicates the operating modes supported by the lock.", ReadOnly = true, Hidden = true)]
        public OperatingModesBitmap SupportedOperatingModes
        {
            get { return _supportedOperatingModes; }
            set
            {
                _supportedOperatingModes = value;
                OnPropertyChanged("SupportedOperatingModes");
            }
        }

        [NodeSetting(DisplayName = "Default Configuration Register", Description = "Indicates the default configuration settings of the lock.", ReadOnly = true, Hidden = true)]
        public ConfigurationRegisterBitmap DefaultConfigurationRegister
        {
            get { return _defaultConfigurationRegister; }
            set
            {
                _defaultConfigurationRegister = value;
                OnPropertyChanged("DefaultConfigurationRegister");
            }
        }

        /// <summary>
        /// The four enable switches share the write-through pattern: the bool goes to
        /// WriteAttribute, and the field waits for the device's report to be stored by
        /// SetAttributeCore.
        /// </summary>
        [NodeSetting(DisplayName = "Enable Local Programming", Description = "Indicates whether local programming is enabled on the lock.", FilterPropertyName = "ReportsEnableLocalProgramming", FilterPropertyValue = true)]
        public bool EnableLocalProgramming
        {
            get { return _enableLocalProgramming; }
            set
            {
                WriteAttribute((uint)AttributeId.EnableLocalProgramming, value);

                OnPropertyChanged("EnableLocalProgramming");
            }
        }

        [NodeSetting(DisplayName = "Enable One Touch Locking", Description = "Indicates whether one-touch locking is enabled.", FilterPropertyName = "ReportsEnableOneTouchLocking", FilterPropertyValue = true)]
        public bool EnableOneTouchLocking
        {
            get { return _enableOneTouchLocking; }
            set
            {
                WriteAttribute((uint)AttributeId.EnableOneTouchLocking, value);

                OnPropertyChanged("EnableOneTouchLocking");
            }
        }

        [NodeSetting(DisplayName = "Enable Inside Status LED", Description = "Indicates whether the inside status LED is enabled.", FilterPropertyName = "ReportsEnableInsideStatusLED", FilterPropertyValue = true)]
        public bool EnableInsideStatusLED
        {
            get { return _enableInsideStatusLED; }
            set
            {
                WriteAttribute((uint)AttributeId.EnableInsideStatusLED, value);

                OnPropertyChanged("EnableInsideStatusLED");
            }
        }

        [NodeSetting(DisplayName = "Enable Privacy Mode Button", Description = "Indicates whether the privacy mode button is enabled.", FilterPropertyName = "ReportsEnablePrivacyModeButton", FilterPropertyValue = true)]
        public bool EnablePrivacyModeButton
        {
            get { return _enablePrivacyModeButton; }
            set
            {
                WriteAttribute((uint)AttributeId.EnablePrivacyModeButton, value);

                OnPropertyChanged("EnablePrivacyModeButton");
            }
        }

        /// <summary>
        /// The setter also notifies LocalProgrammingFeaturesText, whose value is computed from this
        /// bitmap on each read.
        /// </summary>
        [NodeSetting(DisplayName = "Local Programming Features", Description = "Indicates the local programming features that are enabled.", ReadOnly = true, Hidden = true, FilterPropertyName = "ReportsLocalProgrammingFeatures", FilterPropertyValue = true)]
        public LocalProgrammingFeaturesBitmap LocalProgrammingFeatures
        {
            get { return _localProgrammingFeatures; }
            set
            {
                _localProgrammingFeatures = value;
                OnPropertyChanged("LocalProgrammingFeaturesText");
                OnPropertyChanged("LocalProgrammingFeatures");
            }
        }

        [NodeSetting(DisplayName = "Local Programming Features", Description = "Indicates the local programming features that are enabled.", ReadOnly = true, FilterPropertyName = "ReportsLocalProgrammingFeatures", FilterPropertyValue = true)]
        public string LocalProgrammingFeaturesText
        {
            get { return EnumHelper.GetFlagsDescriptionsString(LocalProgrammingFeatures); }
        }

        /// <summary>
        /// Math.Max raises 0 to 1 before the write, so the lowest value ever sent is 1; setting 0
        /// writes 1, and setting 5 writes 5. The clamp applies only to outgoing writes, so a
        /// reported 0 is still stored by SetAttributeCore.
        /// </summary>
        [NodeSetting(DisplayName = "Wrong Code Entry Limit", Description = "Indicates the number of incorrect PIN code entries before the lock temporarily disables further attempts.", FilterPropertyName = "SupportsPINOrRFID", FilterPropertyValue = true)]
        public byte WrongCodeEntryLimit
        {
            get { return _wrongCodeEntryLimit; }
            set
            {
                WriteAttribute((uint)AttributeId.WrongCodeEntryLimit, Math.Max(value, (byte)1));

                OnPropertyChanged("WrongCodeEntryLimit");
            }
        }

        /// <summary>
        /// Same lower bound of 1 as WrongCodeEntryLimit: setting 0 writes 1, and larger values pass
        /// through unchanged.
        /// </summary>
        [NodeSetting(DisplayName = "User Code Temporary Disable Time", Description = "Indicates the number of seconds that the lock shuts down after the wrong code entry limit is exceeded.", FilterPropertyName = "SupportsPINOrRFID", FilterPropertyValue = true)]
        public byte UserCodeTemporaryDisableTime
        {
            get { return _userCodeTemporaryDisableTime; }
            set
            {
                WriteAttribute((uint)AttributeId.UserCodeTemporaryDisableTime, Math.Max(value, (byte)1));

                OnPropertyChanged("UserCodeTemporaryDisableTime");
            }
        }

        /// <summary>
        /// Read-only here: the setter only stores and notifies, and SetAttributeCore reaches it
        /// with Convert.ToBoolean.
        /// </summary>
        [NodeSetting(DisplayName = "Send PIN Over The Air", Description = "Indicates whether the PIN should be sent over the air when invoking remote lock operations.", ReadOnly = true, FilterPropertyName = "ReportsSendPINOverTheAir", FilterPropertyValue = true)]
        public bool SendPINOverTheAir
        {
            get { return _sendPINOverTheAir; }
            set
            {
                _sendPINOverTheAir = value;
                OnPropertyChanged("SendPINOverTheAir");
            }
        }

        /// <summary>
        /// Filtered by SupportsCOTAAndPIN and write-through like the other settings.
        /// SetAttributeCore stores the reported bool straight into the field.
        /// </summary>
        [NodeSetting(DisplayName = "Require PIN For Remote Operation", Description = "Indicates whether a PIN is required for remote lock/unlock operations.", FilterPropertyName = "SupportsCOTAAndPIN", FilterPropertyValue = true)]
        public bool RequirePINforRemoteOperation
        {
            get { return _requirePINforRemoteOperation; }
            set
            {
                WriteAttribute((uint)AttributeId.RequirePINforRemoteOperation, value);

                OnPropertyChanged("RequirePINforRemoteOperation");
            }
        }

        [NodeSetting(DisplayName = "Expiring User Timeout", Description = "Indicates the number of minutes until an expiring user expires.", ReadOnly = true, Hidden = true, FilterPropertyName = "SupportsUser", FilterPropertyValue = true)]
        public ushort ExpiringUserTimeout
        {
            get { return _expiringUserTimeout; }
            set
            {
                _expiringUserTimeout = value;
                OnPropertyChanged("ExpiringUserTimeout");
            }
        }

        /// <summary>
        /// The mask arrives as a ushort. The setter also notifies EnabledAlarms, because that text
        /// is derived from this bitmap.
        /// </summary>
        [NodeSetting(DisplayName = "Alarm Mask", Description = "Indicates the alarms that are enabled on the lock.", ReadOnly = true, Hidden = true, FilterPropertyName = "ReportsAlarmMask", FilterPropertyValue = true)]
        public AlarmMaskBitmap AlarmMask
        {
            get { return _alarmMask; }
            set
            {
                _alarmMask = value;
                OnPropertyChanged("EnabledAlarms");
                OnPropertyChanged("AlarmMask");
            }
        }

        [NodeSetting(DisplayName = "Enabled Alarms", Description = "Alarms the lock is allowed to raise. This is not a list of alarms that are currently active.", ReadOnly = true, FilterPropertyName = "ReportsAlarmMask", FilterPropertyValue = true)]
        public string EnabledAlarms
        {
            get { return EnumHelper.GetFlagsDescriptionsString(AlarmMask); }
        }

        /// <summary>
        /// The Aliro strings are stored exactly as the report carried them, and null is allowed.
        /// Their setters never write to the device.
        /// </summary>
        [NodeSetting(DisplayName = "Aliro Reader Verification Key", Description = "Indicates the 65-byte Aliro Reader verification key.", ReadOnly = true, Hidden = true, FilterPropertyName = "SupportsAliro", FilterPropertyValue = true)]
        public string AliroReaderVerificationKey
        {
            get { return _aliroReaderVerificationKey; }
            set
            {
                _aliroReaderVerificationKey = value;
                OnPropertyChanged("AliroReaderVerificationKey");
            }
        }

        [NodeSetting(DisplayName = "Aliro Reader Group Identifier", Description = "Indicates the 16-byte Aliro Reader group identifier.", ReadOnly = true, Hidden = true, FilterPropertyName = "SupportsAliro", FilterPropertyValue = true)]
        public string AliroReaderGroupIdentifier
        {
            get { return _aliroReaderGroupIdentifier; }
            set
            {
                _aliroReaderGroupIdentifier = value;
                OnPropertyChanged("AliroReaderGroupIdentifier");
            }
        }

        [NodeSetting(DisplayName = "Aliro Reader Group SubIdentifier", Description = "Indicates the 16-byte Aliro Reader group sub-identifier.", ReadOnly = true, Hidden = true, FilterPropertyName = "SupportsAliro", FilterPropertyValue = true)]
        public string AliroReaderGroupSubIdentifier
        {
            get { return _aliroReaderGroupSubIdentifier; }
            set
            {
                _aliroReaderGroupSubIdentifier = value;
                OnPropertyChanged("AliroReaderGroupSubIdentifier");
            }
        }

        /// <summary>
        /// Each report replaces this list with a new one. SetAttributeCore skips null entries while
        /// it builds the list.
        /// </summary>
        [NodeSetting(DisplayName = "Aliro Expedited Transaction Supported Protocol Versions", Description = "Indicates the Aliro expedited transaction protocol versions supported.", ReadOnly = true, Hidden = true, FilterPropertyName = "SupportsAliro", FilterPropertyValue = true)]
        public List<string> AliroExpeditedTransactionSupportedProtocolVersions
        {
            get { return _aliroExpeditedTransactionSupportedProtocolVersions; }
            set
            {
                _aliroExpeditedTransactionSupportedProtocolVersions = value;
                OnPropertyChanged("AliroExpeditedTransactionSupportedProtocolVersions");
            }
        }

        /// <summary>
        /// Gated by SupportsAliroBLEUWB rather than SupportsAliro, like the two properties after
        /// it.
        /// </summary>
        [NodeSetting(DisplayName = "Aliro Group Resolving Key", Description = "Indicates the 16-byte Aliro Group Resolving Key.", ReadOnly = true, Hidden = true, FilterPropertyName = "SupportsAliroBLEUWB", FilterPropertyValue = true)]
        public string AliroGroupResolvingKey
        {
            get { return _aliroGroupResolvingKey; }
            set
            {
                _aliroGroupResolvingKey = value;
                OnPropertyChanged("AliroGroupResolvingKey");
            }
        }

        [NodeSetting(DisplayName = "Aliro Supported BLE UWB Protocol Versions", Description = "Indicates the Aliro BLE UWB protocol versions supported.", ReadOnly = true, Hidden = true, FilterPropertyName = "SupportsAliroBLEUWB", FilterPropertyValue = true)]
        public List<string> AliroSupportedBLEUWBProtocolVersions
        {
            get { return _aliroSupportedBLEUWBProtocolVersions; }
            set
            {
                _aliroSupportedBLEUWBProtocolVersions = value;
                OnPropertyChanged("AliroSupportedBLEUWBProtocolVersions");
            }
        }

        [NodeSetting(DisplayName = "Aliro BLE Advertising Version", Description = "Indicates the Aliro BLE advertising version.", ReadOnly = true, Hidden = true, FilterPropertyName = "SupportsAliroBLEUWB", FilterPropertyValue = true)]
        public byte AliroBLEAdvertisingVersion
        {
            get { return _aliroBLEAdvertisingVersion; }
            set
            {
                _aliroBLEAdvertisingVersion = value;
                OnPropertyChanged("AliroBLEAdvertisingVersion");
            }
        }

        [NodeSetting(DisplayName = "Number of Aliro Credential Issuer Keys Supported", Description = "Indicates the number of Aliro credential issuer keys supported.", ReadOnly = true, Hidden = true, FilterPropertyName = "SupportsAliro", FilterPropertyValue = true)]
        public ushort NumberOfAliroCredentialIssuerKeysSupported
        {
            get { return _numberOfAliroCredentialIssuerKeysSupported; }
            set
            {
                _numberOfAliroCredentialIssuerKeysSupported = value;
                OnPropertyChanged("NumberOfAliroCredentialIssuerKeysSupported");
            }
        }

        [NodeSetting(DisplayName = "Number Of Aliro Endpoint Keys Supported", Description = "Indicates the number of Aliro endpoint keys supported.", ReadOnly = true, Hidden = true, FilterPropertyName = "SupportsAliro", FilterPropertyValue = true)]
        public ushort NumberOfAliroEndpointKeysSupported
        {
            get { return _numberOfAliroEndpointKeysSupported; }
            set
            {
                _numberOfAliroEndpointKeysSupported = value;
                OnPropertyChanged("NumberOfAliroEndpointKeysSupported");
            }
        }

        /// <summary>
        /// Command to lock the door.
        /// </summary>
        [NodeFunction(DisplayName = "Lock Door", Description = "Locks the door.")]
        public void LockDoor()
        {
            // LockDoorCommand receives null for its only argument, so no value is supplied for it.
            // The name "LockDoor" must match a case label in HandleSuccessResponse.
            var command = new LockDoorCommand(null);

            // Every command method here passes 10000 as the last argument except the nine Get
            // commands, which pass null.
            SendDeviceCommand("LockDoor", command, 10000);
        }

        /// <summary>
        /// Command to unlock the door.
        /// </summary>
        [NodeFunction(DisplayName = "Unlock Door", Description = "Unlocks the door.")]
        public void UnlockDoor()
        {
            // Same shape as LockDoor; the null argument to UnlockDoorCommand supplies no value.
            var command = new UnlockDoorCommand(null);

            SendDeviceCommand("UnlockDoor", command, 10000);
        }

        /// <summary>
        /// Command to unlock with timeout.
        /// </summary>
        [NodeFunction(DisplayName = "Unlock with Timeout", Description = "Unlocks the door for the specified duration in seconds, after which it automatically relocks.", FilterPropertyName = "AcceptsUnlockWithTimeout", FilterPropertyValue = true)]
        public void UnlockWithTimeout(ushort timeoutSeconds)
        {
            // timeoutSeconds goes into the command unchanged, and its ushort type keeps it within
            // 0 to 65535. The command's other argument is null, as in LockDoor and UnlockDoor.
            var command = new UnlockWithTimeoutCommand(timeoutSeconds, null);

            SendDeviceCommand("UnlockWithTimeout", command, 10000);
        }

        /// <summary>
        /// Command to set PIN Code.
        /// </summary>
        [NodeFunction(DisplayName = "Set PIN Code", Description = "Sets a PIN code for the specified user", Hidden = true)]
        public void SetPINCode(ushort userId, UserStatusEnum userStatus, UserTypeEnum userType, string pin)
        {
            // The user ID, status, type and pin pass straight into SetPINCodeCommand.
            // HandleSuccessResponse accepts a "SetPINCode" success without reading the result.
            var command = new SetPINCodeCommand(userId, userStatus, userType, pin);

            SendDeviceCommand("SetPINCode", command, 10000);
        }

        /// <summary>
        /// Command to get PIN Code.
        /// </summary>
        [NodeFunction(DisplayName = "Get PIN Code", Description = "Retrieves the PIN code for the specified user.", Hidden = true)]
        public void GetPINCode(ushort userId)
        {
            // Sent with null as the last argument, like the other Get commands.
            // HandleSuccessResponse converts its result to GetPINCodeResponseCommand.
            var command = new GetPINCodeCommand(userId);

            SendDeviceCommand("GetPINCode", command, null);
        }

        /// <summary>
        /// Command to clear PIN Code.
        /// </summary>
        [NodeFunction(DisplayName = "Clear PIN Code", Description = "Clears the PIN code at the specified slot index.", Hidden = true)]
        public void ClearPINCode(ushort pinSlotIndex)
        {
            // Takes a slot index, not the user ID that SetPINCode and GetPINCode use.
            var command = new ClearPINCodeCommand(pinSlotIndex);

            SendDeviceCommand("ClearPINCode", command, 10000);
        }

        /// <summary>
        /// Command to clear all PIN Codes.
        /// </summary>
        [NodeFunction(DisplayName = "Clear All PIN Codes", Description = "Clears all PIN codes on the lock.", Hidden = true)]
        public void ClearAllPINCodes()
        {
            // Always throws NotSupportedException and sends nothing. The message points callers to
            // ClearCredential, which clears by CredentialStruct.
            throw new NotSupportedException("ClearAllPINCodes is deprecated in Matter 1.5. Use ClearCredential instead.");
        }

        /// <summary>
        /// Command to set UserStatus.
        /// </summary>
        [NodeFunction(DisplayName = "Set User Status", Description = "Sets the status for the specified user.", Hidden = true)]
        public void SetUserStatus(ushort userId, UserStatusEnum userStatus)
        {
            var command = new SetUserStatusCommand(userId, userStatus);

            SendDeviceCommand("SetUserStatus", command, 10000);
        }

        /// <summary>
        /// Command to get UserStatus.
        /// </summary>
        [NodeFunction(DisplayName = "Get User Status", Description = "Gets the status for the specified user.", Hidden = true)]
        public void GetUserStatus(ushort userId)
        {
            var command = new GetUserStatusCommand(userId);

            SendDeviceCommand("GetUserStatus", command, null);
        }

        /// <summary>
        /// Command to set WeekDaySchedule.
        /// </summary>
        [NodeFunction(DisplayName = "Set Weekday Schedule", Description = "Sets a week day schedule for a user. Specifies which days and times the user can access the lock.", Hidden = true)]
        public void SetWeekDaySchedule(byte weekDayIndex, ushort userIndex, DaysMaskBitmap daysMask, byte startHour, byte startMinute, byte endHour, byte endMinute)
        {
            // All seven arguments reach SetWeekDayScheduleCommand unchanged. The weekDayIndex and
            // userIndex pair names the same slot that GetWeekDaySchedule and ClearWeekDaySchedule
            // take.
            var command = new SetWeekDayScheduleCommand(weekDayIndex, userIndex, daysMask, startHour, startMinute, endHour, endMinute);

            SendDeviceCommand("SetWeekDaySchedule", command, 10000);
        }

        /// <summary>
        /// Command to get WeekDaySchedule.
        /// </summary>
        [NodeFunction(DisplayName = "Get Weekday Schedule", Description = "Gets the week day schedule at the specified index for the user.", Hidden = true)]
        public void GetWeekDaySchedule(byte weekDayIndex, ushort userIndex)
        {
            var command = new GetWeekDayScheduleCommand(weekDayIndex, userIndex);

            SendDeviceCommand("GetWeekDaySchedule", command, null);
        }

        /// <summary>
        /// Command to clear WeekDaySchedule.
        /// </summary>
        [NodeFunction(DisplayName = "Clear Week Day Schedule", Description = "Clears the week day schedule at the specified index for the user.", Hidden = true)]
        public void ClearWeekDaySchedule(byte weekDayIndex, ushort userIndex)
        {
            var command = new ClearWeekDayScheduleCommand(weekDayIndex, userIndex);

            SendDeviceCommand("ClearWeekDaySchedule", command, 10000);
        }

        /// <summary>
        /// Command to set year day schedule.
        /// </summary>
        [NodeFunction(DisplayName = "Set Year Day Schedule", Description = "Sets a year day schedule for a user. Specifies a date range during which the user can access the lock.", Hidden = true)]
        public void SetYearDaySchedule(byte yearDayIndex, ushort userIndex, uint localStartTime, uint localEndTime)
        {
            // localStartTime and localEndTime are passed as raw uint values. The same yearDayIndex
            // and userIndex pair addresses this schedule in the Get and Clear commands.
            var command = new SetYearDayScheduleCommand(yearDayIndex, userIndex, localStartTime, localEndTime);

            SendDeviceCommand("SetYearDaySchedule", command, 10000);
        }

        /// <summary>
        /// Command to get year day schedule.
        /// </summary>
        [NodeFunction(DisplayName = "Get Year Day Schedule", Description = "Gets the year day schedule at the specified index for the user.", Hidden = true)]
        public void GetYearDaySchedule(byte yearDayIndex, ushort userIndex)
        {
            var command = new GetYearDayScheduleCommand(yearDayIndex, userIndex);

            SendDeviceCommand("GetYearDaySchedule", command, null);
        }

        /// <summary>
        /// Command to clear year day schedule.
        /// </summary>
        [NodeFunction(DisplayName = "Clear Year Day Schedule", Description = "Clears the year day schedule at the specified index for the user.", Hidden = true)]
        public void ClearYearDaySchedule(byte yearDayIndex, ushort userIndex)
        {
            var command = new ClearYearDayScheduleCommand(yearDayIndex, userIndex);

            SendDeviceCommand("ClearYearDaySchedule", command, 10000);
        }

        /// <summary>
        /// Command to set holiday schedule.
        /// </summary>
        [NodeFunction(DisplayName = "Set Holiday Schedule", Description = "Sets a holiday schedule for the lock.", Hidden = true)]
        public void SetHolidaySchedule(byte holidayIndex, uint localStartTime, uint localEndTime, OperatingModeEnum operatingMode)
        {
            // Holiday schedules are keyed by holidayIndex alone, with no user index, and include
            // an OperatingModeEnum value.
            var command = new SetHolidayScheduleCommand(holidayIndex, localStartTime, localEndTime, operatingMode);

            SendDeviceCommand("SetHolidaySchedule", command, 10000);
        }

        /// <summary>
        /// Command to get holiday schedule.
        /// </summary>
        [NodeFunction(DisplayName = "Get Holiday Schedule", Description = "Gets the holiday schedule at the specified index.", Hidden = true)]
        public void GetHolidaySchedule(byte holidayIndex)
        {
            var command = new GetHolidayScheduleCommand(holidayIndex);

            SendDeviceCommand("GetHolidaySchedule", command, null);
        }

        /// <summary>
        /// Command to clear holiday schedule.
        /// </summary>
        [NodeFunction(DisplayName = "Clear Holiday Schedule", Description = "Clears the holiday schedule at the specified index.", Hidden = true)]
        public void ClearHolidaySchedule(byte holidayIndex)
        {
            var command = new ClearHolidayScheduleCommand(holidayIndex);

            SendDeviceCommand("ClearHolidaySchedule", command, 10000);
        }

        /// <summary>
        /// Command to set UserType.
        /// </summary>
        [NodeFunction(DisplayName = "Set User Type", Description = "Sets the type for the specified user.", Hidden = true)]
        public void SetUserType(ushort userId, UserTypeEnum userType)
        {
            var command = new SetUserTypeCommand(userId, userType);

            SendDeviceCommand("SetUserType", command, 10000);
        }

        /// <summary>
        /// Command to get UserType.
        /// </summary>
        [NodeFunction(DisplayName = "Get User Type", Description = "Gets the type of the specified user.", Hidden = true)]
        public void GetUserType(ushort userId)
        {
            var command = new GetUserTypeCommand(userId);

            SendDeviceCommand("GetUserType", command, null);
        }

        /// <summary>
        /// Command to set RFID Code.
        /// </summary>
        [NodeFunction(DisplayName = "Set RFID Code", Description = "Sets an RFID code for the specified user.", Hidden = true)]
        public void SetRFIDCode(ushort userId, UserStatusEnum userStatus, UserTypeEnum userType, string rfidCode)
        {
            // Mirrors SetPINCode, with the RFID code string in place of the pin.
            var command = new SetRFIDCodeCommand(userId, userStatus, userType, rfidCode);

            SendDeviceCommand("SetRFIDCode", command, 10000);
        }

        /// <summary>
        /// Command to get RFID Code.
        /// </summary>
        [NodeFunction(DisplayName = "Get RFID Code", Description = "Gets the RFID code for the specified user.", Hidden = true)]
        public void GetRFIDCode(ushort userId)
        {
            var command = new GetRFIDCodeCommand(userId);

            SendDeviceCommand("GetRFIDCode", command, null);
        }

        /// <summary>
        /// Command to clear RFID Code.
        /// </summary>
        [NodeFunction(DisplayName = "Clear RFID Code", Description = "Clears the RFID code at the specified slot index.", Hidden = true)]
        public void ClearRFIDCode(ushort rfidSlotIndex)
        {
            // Takes a slot index, like ClearPINCode.
            var command = new ClearRFIDCodeCommand(rfidSlotIndex);

            SendDeviceCommand("ClearRFIDCode", command, 10000);
        }

        /// <summary>
        /// Command to clear all RFID Codes.
        /// </summary>
        [NodeFunction(DisplayName = "Clear All RFID Codes", Description = "Clears all RFID codes on the lock.", Hidden = true)]
        public void ClearAllRFIDCodes()
        {
            // Has no arguments to carry, so it passes null as the request object, as
            // ClearAliroReaderConfig does.
            SendDeviceCommand("ClearAllRFIDCodes", null, 10000);
        }

        /// <summary>
        /// Command to set User.
        /// </summary>
        [NodeFunction(DisplayName = "Set User", Description = "Creates or modifies a user.", Hidden = true)]
        public void SetUser(DataOperationTypeEnum operationType, ushort userIndex, string userName, uint userUniqueId, UserStatusEnum userStatus, UserTypeEnum userType, CredentialRuleEnum credentialRule)
        {
            // All seven values pass through unchanged. Unlike SetCredential, a SetUser success is
            // accepted without reading its result.
            var command = new SetUserCommand(operationType, userIndex, userName, userUniqueId, userStatus, userType, credentialRule);

            SendDeviceCommand("SetUser", command, 10000);
        }

        /// <summary>
        /// Command to get User.
        /// </summary>
        [NodeFunction(DisplayName = "Get User", Description = "Gets information for the specified user.", Hidden = true)]
        public void GetUser(ushort userIndex)
        {
            var command = new GetUserCommand(userIndex);

            SendDeviceCommand("GetUser", command, null);
        }

        /// <summary>
        /// Command to clear User.
        /// </summary>
        [NodeFunction(DisplayName = "Clear User", Description = "Removes the specified user from the lock.", Hidden = true)]
        public void ClearUser(ushort userIndex)
        {
            var command = new ClearUserCommand(userIndex);

            SendDeviceCommand("ClearUser", command, 10000);
        }

        /// <summary>
        /// Command to set Credential.
        /// </summary>
        [NodeFunction(DisplayName = "Set Credential", Description = "Sets a credential for the specified user.", Hidden = true)]
        public void SetCredential(DataOperationTypeEnum operationType, CredentialStruct credential, string credentialData, ushort userIndex, UserStatusEnum userStatus, UserTypeEnum userType)
        {
            // SetCredential is the only non-Get command whose success result HandleSuccessResponse
            // converts, into SetCredentialResponseCommand. It still passes 10000 like the other
            // non-Get commands.
            var command = new SetCredentialCommand(operationType, credential, credentialData, userIndex, userStatus, userType);

            SendDeviceCommand("SetCredential", command, 10000);
        }

        /// <summary>
        /// Command to get Credential Status.
        /// </summary>
        [NodeFunction(DisplayName = "Get Credential Status", Description = "Gets the status of the specified credential.", Hidden = true)]
        public void GetCredentialStatus(CredentialStruct credential)
        {
            var command = new GetCredentialStatusCommand(credential);

            SendDeviceCommand("GetCredentialStatus", command, null);
        }

        /// <summary>
        /// Command to Clear the Credential.
        /// </summary>
        [NodeFunction(DisplayName = "Clear Credential", Description = "Clears the specified credential from the lock.", Hidden = true)]
        public void ClearCredential(CredentialStruct credential)
        {
            // Identifies the credential by the same CredentialStruct that SetCredential and
            // GetCredentialStatus take.
            var command = new ClearCredentialCommand(credential);

            SendDeviceCommand("ClearCredential", command, 10000);
        }

        /// <summary>
        /// Command to Unbolt the Door.
        /// </summary>
        [NodeFunction(DisplayName = "Unbolt Door", Description = "Unbolts the door without fully unlocking.", Hidden = true, FilterPropertyName = "SupportsUnbolting", FilterPropertyValue = true)]
        public void UnboltDoor(string pinCode)
        {
            // pinCode goes into UnboltDoorCommand as given. The function's filter is
            // SupportsUnbolting.
            var command = new UnboltDoorCommand(pinCode);

            SendDeviceCommand("UnboltDoor", command, 10000);
        }

        /// <summary>
        /// Command to set Aliro Reader Config.
        /// </summary>
        [NodeFunction(DisplayName = "Set Aliro Reader Config", Description = "Configures Aliro reader settings.", Hidden = true, FilterPropertyName = "SupportsAliro", FilterPropertyValue = true)]
        public void SetAliroReaderConfig(string signingKey, string verificationKey, string groupIdentifier, string groupResolvingKey)
        {
            // The four key and identifier strings pass through unchanged to
            // SetAliroReaderConfigCommand.
            var command = new SetAliroReaderConfigCommand(signingKey, verificationKey, groupIdentifier, groupResolvingKey);

            SendDeviceCommand("SetAliroReaderConfig", command, 10000);
        }

        /// <summary>
        /// Command to clear Aliro Reader Config.
        /// </summary>
        [NodeFunction(DisplayName = "Clear Aliro Reader Config", Description = "Clears Aliro reader configuration.", Hidden = true, FilterPropertyName = "SupportsAliro", FilterPropertyValue = true)]
        public void ClearAliroReaderConfig()
        {
            SendDeviceCommand("ClearAliroReaderConfig", null, 10000);
        }

        /// <summary>
        /// Handles events sent by the node.
        /// </summary>
        /// <param name="eventId">The event's ID</param>
        /// <param name="data">The event's data in JSON format</param>
        /// <exception cref="MatterUnknownClusterEventException">Thrown when the cluster doesn't implement an event.</exception>
        public override void HandleEvent(uint eventId, JToken data)
        {
            // The cast accepts any uint, so an unknown ID shows up only when it reaches the
            // default branch below.
            EventId evt = (EventId)eventId;

            switch (evt)
            {
                case EventId.DoorLockAlarm:
                    // Each branch converts the JSON with To into its event model. A null result
                    // skips the log line, and the case then ends normally without throwing.
                    var doorLockAlarmEvt = data.To<DoorLockAlarmEvent>();

                    if (doorLockAlarmEvt != null)
                    {
                        // Alarms are logged as MessageType.Error, with the node and endpoint IDs
                        // appended so that entries from different locks can be told apart.
                        MatterServer.LogDeviceMessage(MessageType.Error, "Matter Driver", $"Lock alarm {doorLockAlarmEvt.AlarmCode} (Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).", null);
                    }
                    break;
                case EventId.DoorStateChange:
                    var doorStateChgEvt = data.To<DoorStateChangeEvent>();

                    if (doorStateChgEvt != null)
                    {
                        MatterServer.LogDeviceMessage(MessageType.Information, "Matter Driver", $"Door state changed to {doorStateChgEvt.DoorState} (Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).", null);
                    }
                    break;
                case EventId.LockOperation:
                    var lockOpEvt = data.To<LockOperationEvent>();

                    if (lockOpEvt != null)
                    {
                        // UserIndex is optional. UserIndex 3 yields ", User: 3" after the source
                        // inside the parentheses, while null yields an empty string, so the text
                        // closes straight after the source and node details.
                        string userIdxStr = (lockOpEvt.UserIndex != null) ? $", User: {lockOpEvt.UserIndex}" : string.Empty;

                        MatterServer.LogDeviceMessage(MessageType.Information, "Matter Driver", $"Lock operation {lockOpEvt.LockOperationType} (Source: {lockOpEvt.OperationSource}{userIdxStr}, Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).", null);
                    }
                    break;
                case EventId.LockOperationError:
                    var lockOpErrEvt = data.To<LockOperationErrorEvent>();

                    if (lockOpErrEvt != null)
                    {
                        string userIdxStr = (lockOpErrEvt.UserIndex != null) ? $", User: {lockOpErrEvt.UserIndex}" : string.Empty;

                        // Operation errors are logged as MessageType.Error, like alarms; door
                        // state changes, lock operations and user changes use Information.
                        MatterServer.LogDeviceMessage(MessageType.Error, "Matter Driver", $"Lock operation {lockOpErrEvt.LockOperationType} failed (Error: {lockOpErrEvt.OperationError}, Source: {lockOpErrEvt.OperationSource}{userIdxStr}, Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).", null);
                    }
                    break;
                case EventId.LockUserChange:
                    var lockUsrChgEvt = data.To<LockUserChangeEvent>();

                    if (lockUsrChgEvt != null)
                    {
                        string userIdxStr = (lockUsrChgEvt.UserIndex != null) ? $", User: {lockUsrChgEvt.UserIndex}" : string.Empty;

                        // Logs the data type and the operation performed on it, with the same
                        // optional user suffix as the two operation events.
                        MatterServer.LogDeviceMessage(MessageType.Information, "Matter Driver", $"Lock {lockUsrChgEvt.LockDataType} {lockUsrChgEvt.DataOperationType} (Source: {lockUsrChgEvt.OperationSource}{userIdxStr}, Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).", null);
                    }
                    break;
                default:
                    // An ID outside 0 to 4 throws instead of being ignored, so the caller sees
                    // every event this cluster does not handle.
                    throw new MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");
            }
        }

        /// <summary>
        /// Handles successful responses from previous API requests.
        /// </summary>
        /// <param name="successMessage">The received success response message from the Matter server</param>
        /// <param name="requestedCommand">The request command that was originally sent to the server and provoked the success response</param>
        public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            // The name is read back from the original request's command_name argument. The case
            // labels are the same strings the command methods pass as the first argument to
            // SendDeviceCommand, and every one of those names has a label.
            string command = requestedCommand.GetArgument<string>("command_name");

            switch (command)
            {
                case "GetPINCode":
                    // The ten commands that return a result body have the result converted to
                    // their response type with To. These are the same names as the
                    // RespondableCommand members.
                    var getPINCodeResp = successMessage.Result.To<GetPINCodeResponseCommand>();

                    break;
                case "GetUserStatus":
                    var getUserStatusResp = successMessage.Result.To<GetUserStatusResponseCommand>();

                    break;
                case "GetUserType":
                    var getUserTypeResp = successMessage.Result.To<GetUserTypeResponseCommand>();

                    break;
                case "GetCredentialStatus":
                    var getCredentialStatusResp = successMessage.Result.To<GetCredentialStatusResponseCommand>();

                    break;
                case "GetWeekDaySchedule":
                    var getWeekDayScheduleResp = successMessage.Result.To<GetWeekDayScheduleResponseCommand>();

                    break;
                case "GetYearDaySchedule":
                    var getYearDayScheduleResp = successMessage.Result.To<GetYearDayScheduleResponseCommand>();

                    break;
                case "GetHolidaySchedule":
                    var getHolidayScheduleResp = successMessage.Result.To<GetHolidayScheduleResponseCommand>();

                    break;
                case "GetRFIDCode":
                    var getRFIDCodeResp = successMessage.Result.To<GetRFIDCodeResponseCommand>();

                    break;
                case "GetUser":
                    var getUserResp = successMessage.Result.To<GetUserResponseCommand>();

                    break;
                case "SetCredential":
                    var setCredentialResp = successMessage.Result.To<SetCredentialResponseCommand>();

                    break;
                // Commands whose success carries nothing to read are accepted with no further
                // work.
                case "UnlockDoor":
                case "UnboltDoor":
                case "SetPINCode":
                case "SetUserStatus":
                case "ClearRFIDCode":
                case "SetUserType":
                case "SetRFIDCode":
                case "SetWeekDaySchedule":
                case "SetYearDaySchedule":
                case "SetHolidaySchedule":
                case "SetUser":
                case "LockDoor":
                case "UnlockWithTimeout":
                case "ClearAllRFIDCodes":
                case "ClearPINCode":
                case "ClearWeekDaySchedule":
                case "ClearYearDaySchedule":
                case "ClearHolidaySchedule":
                case "SetAliroReaderConfig":
                case "ClearUser":
                case "ClearCredential":
                case "ClearAliroReaderConfig":
                    break;
                default:
                    // An unlisted name throws MatterUnknownClusterSuccessResultException, so a new
                    // command method needs a case here with the same string.
                    throw new MatterUnknownClusterSuccessResultException($"No success handler for response to device command {command}.");
            }
        }

        /// <summary>
        /// Validate and parse the given attribute value and set the cluster's state.
        /// </summary>
        /// <param name="attributeId">The attribute ID</param>
        /// <param name="value">The attribute's updated value</param>
        /// <exception cref="MatterUnknownAttributeException">Thrown when the cluster doesn't implement an attribute.</exception>
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            // The raw ID is cast to AttributeId, so the switch works on the number. Each case
            // converts value with Convert or a cast, and a value of the wrong shape throws from
            // that conversion.
            switch ((AttributeId)attributeId)
            {
                case AttributeId.LockState:
                    // A null report stores -1 as Mode; otherwise Convert.ToInt32 takes the number,
                    // so 1 gives Mode 1. Mode changes on the existing BOSEnum and the LockState
                    // setter is bypassed, so ForcePropertyChange announces the change in its
                    // place.
                    LockState.Mode = (value != null) ? Convert.ToInt32(value) : -1;
                    ForcePropertyChange("LockState");
                    break;
                case AttributeId.LockType:
                    // Converted to a byte first and then cast. A number with no LockTypeEnum
                    // member still casts without error and is stored as that raw value.
                    LockType = (LockTypeEnum)Convert.ToByte(value);
                    break;
                case AttributeId.ActuatorEnabled:
                    // Convert.ToBoolean turns a null report into false.
                    ActuatorEnabled = Convert.ToBoolean(value);
                    break;
                case AttributeId.DoorState:
                    // Same -1 rule and in-place update as LockState.
                    DoorState.Mode = (value != null) ? Convert.ToInt32(value) : -1;
                    ForcePropertyChange("DoorState");
                    break;
                case AttributeId.DoorOpenEvents:
                    // The door counters convert a null report to 0.
                    DoorOpenEvents = Convert.ToUInt32(value);
                    break;
                case AttributeId.DoorClosedEvents:
                    DoorClosedEvents = Convert.ToUInt32(value);
                    break;
                case AttributeId.OpenPeriod:
                    OpenPeriod = Convert.ToUInt16(value);
                    break;
                case AttributeId.NumberOfTotalUsersSupported:
                    // The capability counts from here through NumberOfCredentialsSupportedPerUser
                    // go through their setters, which store and notify and never write to the
                    // device.
                    NumberOfTotalUsersSupported = Convert.ToUInt16(value);
                    break;
                case AttributeId.NumberOfPINUsersSupported:
                    NumberOfPINUsersSupported = Convert.ToUInt16(value);
                    break;
                case AttributeId.NumberOfRFIDUsersSupported:
                    NumberOfRFIDUsersSupported = Convert.ToUInt16(value);
                    break;
                case AttributeId.NumberOfWeekDaySchedulesSupportedPerUser:
                    NumberOfWeekDaySchedulesSupportedPerUser = Convert.ToByte(value);
                    break;
                case AttributeId.NumberOfYearDaySchedulesSupportedPerUser:
                    NumberOfYearDaySchedulesSupportedPerUser = Convert.ToByte(value);
                    break;
                case AttributeId.NumberOfHolidaySchedulesSupported:
                    NumberOfHolidaySchedulesSupported = Convert.ToByte(value);
                    break;
                case AttributeId.MaxPINCodeLength:
                    MaxPINCodeLength = Convert.ToByte(value);
                    break;
                case AttributeId.MinPINCodeLength:
                    MinPINCodeLength = Convert.ToByte(value);
                    break;
                case AttributeId.MaxRFIDCodeLength:
                    MaxRFIDCodeLength = Convert.ToByte(value);
                    break;
                case AttributeId.MinRFIDCodeLength:
                    MinRFIDCodeLength = Convert.ToByte(value);
                    break;
                case AttributeId.CredentialRulesSupport:
                    // The byte is reinterpreted as flags, and the setter also notifies
                    // CredentialRulesSupportText.
                    CredentialRulesSupport = (CredentialRulesBitmap)Convert.ToByte(value);
                    break;
                case AttributeId.NumberOfCredentialsSupportedPerUser:
                    NumberOfCredentialsSupportedPerUser = Convert.ToByte(value);
                    break;
                case AttributeId.Language:
                    Language = (string)value;
                    break;
                case AttributeId.LEDSettings:
                    // Write-through attributes are stored straight into their fields, because
                    // their property setters would call WriteAttribute and send the reported value
                    // back to the device. ForcePropertyChange then takes the place of the setter's
                    // OnPropertyChanged.
                    var ledSettingsVal = Convert.ToByte(value);
                    _ledSettings = (LEDSettingEnum)ledSettingsVal;

                    ForcePropertyChange("LEDSettings");
                    break;
                case AttributeId.AutoRelockTime:
                    // Same direct-field pattern for a uint; a null report stores 0.
                    _autoRelockTime = Convert.ToUInt32(value);

                    ForcePropertyChange("AutoRelockTime");
                    break;
                case AttributeId.SoundVolume:
                    var soundVolumeVal = Convert.ToByte(value);
                    _soundVolume = (SoundVolumeEnum)soundVolumeVal;

                    ForcePropertyChange("SoundVolume");
                    break;
                case AttributeId.OperatingMode:
                    var operatingModeVal = Convert.ToByte(value);
                    // Mode is set on the existing _operatingMode instance. The OperatingMode
                    // setter is avoided because it would write the value back. The byte is widened
                    // on assignment, so 3 gives Mode 3, and values above 255 throw in
                    // Convert.ToByte.
                    _operatingMode.Mode = operatingModeVal;

                    ForcePropertyChange("OperatingMode");
                    break;
                case AttributeId.SupportedOperatingModes:
                    // Both bitmaps are read as 16-bit values, so reports above 65535 throw
                    // OverflowException.
                    SupportedOperatingModes = (OperatingModesBitmap)Convert.ToUInt16(value);
                    break;
                case AttributeId.DefaultConfigurationRegister:
                    DefaultConfigurationRegister = (ConfigurationRegisterBitmap)Convert.ToUInt16(value);
                    break;
                case AttributeId.EnableLocalProgramming:
                    // The four enable switches follow the direct-field pattern so that the
                    // reported bool is not written back to the device.
                    _enableLocalProgramming = Convert.ToBoolean(value);

                    ForcePropertyChange("EnableLocalProgramming");
                    break;
                case AttributeId.EnableOneTouchLocking:
                    _enableOneTouchLocking = Convert.ToBoolean(value);

                    ForcePropertyChange("EnableOneTouchLocking");
                    break;
                case AttributeId.EnableInsideStatusLED:
                    _enableInsideStatusLED = Convert.ToBoolean(value);

                    ForcePropertyChange("EnableInsideStatusLED");
                    break;
                case AttributeId.EnablePrivacyModeButton:
                    _enablePrivacyModeButton = Convert.ToBoolean(value);

                    ForcePropertyChange("EnablePrivacyModeButton");
                    break;
                case AttributeId.LocalProgrammingFeatures:
                    var localProgFeaturesVal = Convert.ToByte(value);
                    // Goes through the setter because LocalProgrammingFeatures never writes to the
                    // device; the setter also notifies the text form.
                    LocalProgrammingFeatures = (LocalProgrammingFeaturesBitmap)localProgFeaturesVal;
                    break;
                case AttributeId.WrongCodeEntryLimit:
                    // Stored as reported, without the minimum of 1 that the setter applies to
                    // writes, so a 0 report reads back as 0.
                    _wrongCodeEntryLimit = Convert.ToByte(value);

                    ForcePropertyChange("WrongCodeEntryLimit");
                    break;
                case AttributeId.UserCodeTemporaryDisableTime:
                    _userCodeTemporaryDisableTime = Convert.ToByte(value);

                    ForcePropertyChange("UserCodeTemporaryDisableTime");
                    break;
                case AttributeId.SendPINOverTheAir:
                    // Uses the setter, because SendPINOverTheAir only stores and notifies.
                    SendPINOverTheAir = Convert.ToBoolean(value);
                    break;
                case AttributeId.RequirePINforRemoteOperation:
                    // Direct-field pattern, so the reported bool is not sent back through
                    // WriteAttribute.
                    _requirePINforRemoteOperation = Convert.ToBoolean(value);

                    ForcePropertyChange("RequirePINforRemoteOperation");
                    break;
                case AttributeId.SecurityLevel:
                    // SecurityLevel has a case so that its report does not reach the default
                    // branch and throw. The value is dropped, and no property holds it.
                    break;
                case AttributeId.ExpiringUserTimeout:
                    ExpiringUserTimeout = Convert.ToUInt16(value);
                    break;
                case AttributeId.AlarmMask:
                    var alarmMaskVal = Convert.ToUInt16(value);
                    // The 16-bit mask goes through the setter, which also notifies EnabledAlarms.
                    AlarmMask = (AlarmMaskBitmap)alarmMaskVal;
                    break;
                case AttributeId.AliroReaderVerificationKey:
                    AliroReaderVerificationKey = (string)value;
                    break;
                case AttributeId.AliroReaderGroupIdentifier:
                    AliroReaderGroupIdentifier = (string)value;
                    break;
                case AttributeId.AliroReaderGroupSubIdentifier:
                    AliroReaderGroupSubIdentifier = (string)value;
                    break;
                case AttributeId.AliroExpeditedTransactionSupportedProtocolVersions:
                    // The new list is installed through the setter first and then filled in place
                    // by the loop below.
                    AliroExpeditedTransactionSupportedProtocolVersions = new List<string>();

                    // A null value is replaced by an empty JArray, which leaves the list empty. A
                    // non-null value must be a JArray, or the cast throws InvalidCastException.
                    foreach (var version in (JArray)value ?? new JArray())
                    {
                        // Each entry is cast to JValue, so a nested array or object entry throws
                        // InvalidCastException. Value<string> gives null for a JSON null, and the
                        // check below skips that entry.
                        var verStr = ((JValue)version).Value<string>();

                        if (verStr != null)
                        {
                            AliroExpeditedTransactionSupportedProtocolVersions.Add(verStr);
                        }
                    }
                    break;
                case AttributeId.AliroGroupResolvingKey:
                    AliroGroupResolvingKey = (string)value;
                    break;
                case AttributeId.AliroSupportedBLEUWBProtocolVersions:
                    // Same rebuild as the expedited transaction list: a fresh list, a null value
                    // treated as empty, and null entries skipped.
                    AliroSupportedBLEUWBProtocolVersions = new List<string>();

                    foreach (var version in (JArray)value ?? new JArray())
                    {
                        var verStr = ((JValue)version).Value<string>();

                        if (verStr != null)
                        {
                            AliroSupportedBLEUWBProtocolVersions.Add(verStr);
                        }
                    }
                    break;
                case AttributeId.AliroBLEAdvertisingVersion:
                    AliroBLEAdvertisingVersion = Convert.ToByte(value);
                    break;
                case AttributeId.NumberOfAliroCredentialIssuerKeysSupported:
                    NumberOfAliroCredentialIssuerKeysSupported = Convert.ToUInt16(value);
                    break;
                case AttributeId.NumberOfAliroEndpointKeysSupported:
                    NumberOfAliroEndpointKeysSupported = Convert.ToUInt16(value);
                    break;
                default:
                    // Every AttributeId member has a case above. Any other ID throws
                    // MatterUnknownAttributeException, so a new member needs its own branch here
                    // as well.
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
    }

}
