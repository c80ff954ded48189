/*
 * Mirrors a device's time synchronization attributes as read-only node settings, sends the
 * cluster's time-setting commands, and turns its events into log entries. Attribute reports enter
 * through SetAttributeCore, which converts each raw value or JSON payload into a typed property.
 * Setters raise change notifications, and the two raw timestamp fields also notify their computed
 * DateTime views. The hidden Set functions wrap their arguments in command objects and pass them
 * to SendDeviceCommand under a name string. HandleSuccessResponse later dispatches on that same
 * name, and HandleEvent logs each known event through MatterServer.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Log.Common;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement
{
    using BOSCommon.Node.Attributes;
    using Models.Commands.TimeSync.Request;
    using Models.Commands.TimeSync.Response;
    using Models.Enums.TimeSync;
    using Models.Events.TimeSync;
    using Models.Structs.TimeSync;
    using Helpers;
    using Models.MatterMessageModels;
    using Common;
    using RenriLia.Matter.Common;
    using System.ComponentModel;
    using Exceptions;

    [Serializable]
    public class TimeSynchronizationCluster : ClusterBase
    {
        /// <summary>
        /// IDs accepted by SetAttributeCore, 0x0000 through 0x000C. Any other ID throws there.
        /// </summary>
        private enum AttributeId
        {
            UTCTime                 = 0x0000, // UTCTime
            Granularity             = 0x0001, // GranularityEnum
            TimeSource              = 0x0002, // TimeSourceEnum
            TrustedTimeSource       = 0x0003, // TrustedTimeSourceStruct
            DefaultNTP              = 0x0004, // DefaultNTP
            TimeZone                = 0x0005, // TimeZoneStruct[]
            DSTOffset               = 0x0006, // DSTOffsetStruct[]
            LocalTime               = 0x0007, // LocalTime
            TimeZoneDatabase        = 0x0008, // TimeZoneDatabaseEnum
            NTPServerAvailable      = 0x0009, // bool
            TimeZoneListMaxSize     = 0x000A, // byte
            DSTOffsetListMaxSize    = 0x000B, // byte
            SupportsDNSResolve      = 0x000C, // bool
        }

        /// <summary>
        /// Event IDs handled by HandleEvent. Each produces one log entry and leaves the cluster's
        /// properties unchanged.
        /// </summary>
        private enum EventId
        {
            DSTTableEmpty               = 0x00,
            DSTStatus                   = 0x01,
            TimeZoneStatus              = 0x02,
            TimeFailure                 = 0x03,
            MissingTrustedTimeSource    = 0x04,
        }

        /// <summary>
        /// Feature bits read from FeatureMap. For example, a bitmap of 0b0101 decodes to TZ and
        /// NTPS, and FeaturesString then describes both.
        /// </summary>
        [Flags]
        private enum Features : uint
        {
            [Description("Time Zone")]
            TZ      = 0b00000001,
            [Description("NTP Client")]
            NTPC    = 0b00000010,
            [Description("NTP Server")]
            NTPS    = 0b00000100,
            [Description("Time Sync Client")]
            TSC     = 0b00001000,
        }
        private enum RespondableCommand
        {
            SetTimeZone = 0x00
        }

        private Features SupportedFeatures => (Features) FeatureMap;

        /// <summary>
        /// The raw time fields are nullable so that a null report stays null instead of becoming 0.
        /// The DateTime views below pass that null through.
        /// </summary>
        private ulong? utcTime;
        private GranularityEnum granularity;
        private TimeSourceEnum timeSource;
        private TrustedTimeSourceStruct trustedTimeSource;
        private string defaultNTP;
        private List<TimeZoneStruct> timeZone = new();
        private List<DSTOffsetStruct> dstOffset = new();
        private ulong? localTime;
        private TimeZoneDatabaseEnum timeZoneDatabase;
        private bool ntpServerAvailable;
        private byte timeZoneListMaxSize;
        private byte dstOffsetListMaxSize;
        private bool supportsDnsResolve;

        public TimeSynchronizationCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.TimeSynchronization, "Time Synchronization", attributeValueObjects) { }

        public TimeSynchronizationCluster() { }

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision { get; } = 2;

        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Utility;

        /// <summary>
        /// The setter notifies both UTCTime and this property. UTCTime is computed and has no
        /// setter, so it would otherwise never signal a change.
        /// </summary>
        private ulong? UTCTimeRaw {
            get => utcTime;
            set
            {
                utcTime = value;
                OnPropertyChanged(nameof(UTCTime));
                OnPropertyChanged();
            }
        }

        [NodeSetting(DisplayName = "UTC Time", ReadOnly = true)]
        public DateTime? UTCTime => MatterTimestampHelper.FromEpochMicroseconds(UTCTimeRaw)?.ToLocalTime();

        [NodeSetting(DisplayName = "Granularity", ReadOnly = true)]
        public GranularityEnum Granularity {
            get => granularity;
            set
            {
                granularity = value;
               OnPropertyChanged();
            }
        }

        [NodeSetting(DisplayName = "Time Source", ReadOnly = true)]
        public TimeSourceEnum TimeSource {
            get => timeSource;
            set
            {
                timeSource = value;
               OnPropertyChanged();
            }
        }

        [NodeSetting(DisplayName = "Trusted Time Source", ReadOnly = true)]
        public TrustedTimeSourceStruct TrustedTimeSource {
            get => trustedTimeSource;
            set
            {
                trustedTimeSource = value;
               OnPropertyChanged();
            }
        }

        [NodeSetting(DisplayName = "Default NTP", ReadOnly = true)]
        public string DefaultNTP {
            get => defaultNTP;
            set
            {
                defaultNTP = value;
               OnPropertyChanged();
            }
        }

        [NodeSetting(DisplayName = "Time Zone", ReadOnly = true)]
        public List<TimeZoneStruct> TimeZone {
            get => timeZone;
            set
            {
                timeZone = value;
               OnPropertyChanged();
            }
        }

        [NodeSetting(DisplayName = "DST Offset", ReadOnly = true)]
        public List<DSTOffsetStruct> DSTOffset {
            get => dstOffset;
            set
            {
                dstOffset = value;
               OnPropertyChanged();
            }
        }

        /// <summary>
        /// Follows the same pattern as UTCTimeRaw: it notifies the computed LocalTime alongside
        /// itself.
        /// </summary>
        private ulong? LocalTimeRaw {
            get => localTime;
            set
            {
                localTime = value;
                OnPropertyChanged(nameof(LocalTime));
                OnPropertyChanged();
            }
        }

        [NodeSetting(DisplayName = "Local Time", ReadOnly = true)]
        public DateTime? LocalTime => MatterTimestampHelper.FromEpochMicroseconds(LocalTimeRaw);

        [NodeSetting(DisplayName = "Time Zone Database", ReadOnly = true)]
        public TimeZoneDatabaseEnum TimeZoneDatabase {
            get => timeZoneDatabase;
            set
            {
                timeZoneDatabase = value;
               OnPropertyChanged();
            }
        }

        [NodeSetting(DisplayName = "NTP Server Available", ReadOnly = true)]
        public bool NTPServerAvailable {
            get => ntpServerAvailable;
            set
            {
                ntpServerAvailable = value;
               OnPropertyChanged();
            }
        }

        [NodeSetting(DisplayName = "Time Zone List Max Size", ReadOnly = true)]
        public byte TimeZoneListMaxSize {
            get => timeZoneListMaxSize;
            set
            {
                timeZoneListMaxSize = value;
               OnPropertyChanged();
            }
        }

        [NodeSetting(DisplayName = "DST Offset List Max Size", ReadOnly = true)]
        public byte DSTOffsetListMaxSize {
            get => dstOffsetListMaxSize;
            set
            {
                dstOffsetListMaxSize = value;
               OnPropertyChanged();
            }
        }

        [NodeSetting(DisplayName = "Supports DNS Resolve", ReadOnly = true)]
        public bool SupportsDNSResolve {
            get => supportsDnsResolve;
            set
            {
                supportsDnsResolve = value;
               OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each hidden node function builds a command object from its arguments and sends it under
        /// the command's name. None of them assign the local properties directly.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void SetUTCTime(ulong utcTime, GranularityEnum granularity, TimeSourceEnum timeSource)
        {
            var setUTCTimeCommand = new SetUTCTimeCommand(utcTime, granularity, timeSource);
            SendDeviceCommand("SetUTCTime", setUTCTimeCommand);
        }

        [NodeFunction(Hidden = true)]
        public void SetTrustedTimeSource(FabricScopedTrustedTimeSourceStruct trustedTimeSource)
        {
            var setTrustedTimeSourceCommand = new SetTrustedTimeSourceCommand(trustedTimeSource);
            SendDeviceCommand("SetTrustedTimeSource", setTrustedTimeSourceCommand);
        }

        [NodeFunction(Hidden = true)]
        public void SetTimeZone(List<TimeZoneStruct> timeZone)
        {
            // The string "SetTimeZone" equals nameof(SetTimeZone), which is the only command name
            // HandleSuccessResponse accepts.
            var setTimeZoneCommand = new SetTimeZoneCommand(timeZone);
            SendDeviceCommand("SetTimeZone", setTimeZoneCommand);
        }

        [NodeFunction(Hidden = true)]
        public void SetDSTOffset(List<DSTOffsetStruct> dstOffset)
        {
            var setDstOffsetCommand = new SetDSTOffsetCommand(dstOffset);
            SendDeviceCommand("SetDSTOffset", setDstOffsetCommand);
        }

        [NodeFunction(Hidden = true)]
        public void SetDefaultNTP(string defaultNTP)
        {
            var setDefaultNtpCommand = new SetDefaultNTPCommand(defaultNTP);
            SendDeviceCommand("SetDefaultNTP", setDefaultNtpCommand);
        }

        public override void HandleEvent(uint eventId, JToken data) {
            // The cast does not reject unknown IDs. They reach the default branch and throw.
            var matterEventId = (EventId) eventId;
            switch (matterEventId) {
                case EventId.DSTTableEmpty:
                    MatterServer.LogDeviceMessage(MessageType.Warning, "Matter Driver", $"DST table is empty (Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
                    break;
                case EventId.DSTStatus:
                    // When To yields null, the event produces no log entry. The same applies to
                    // TimeZoneStatus below.
                    var dSTStatusEvent = data.To<DSTStatusEvent>();
                    if (dSTStatusEvent != null) {
                        MatterServer.LogDeviceMessage(MessageType.Info, "Matter Driver", $"DST offset active: {dSTStatusEvent.DSTOffsetActive} (Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
                    }
                    break;
                case EventId.TimeZoneStatus:
                    var timeZoneStatusEvent = data.To<TimeZoneStatusEvent>();
                    if (timeZoneStatusEvent != null) {
                        MatterServer.LogDeviceMessage(MessageType.Info, "Matter Driver", $"Time zone changed to '{timeZoneStatusEvent.Name}' (Offset: {timeZoneStatusEvent.Offset} s, Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
                    }
                    break;
                case EventId.TimeFailure:
                    MatterServer.LogDeviceMessage(MessageType.Warning, "Matter Driver", $"No valid time source (Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
                    break;
                case EventId.MissingTrustedTimeSource:
                    MatterServer.LogDeviceMessage(MessageType.Warning, "Matter Driver", $"Trusted time source is missing (Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
                    break;
                default:
                    throw new MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");
            }
        }

        public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            // Dispatch uses the command_name argument of the original request, not anything
            // carried in the success message.
            string commandName = requestedCommand.GetArgument<string>("command_name");
            
            switch (commandName)
            {
                // Only SetTimeZone is handled here. A success result for SetUTCTime, SetDSTOffset
                // or any other command reaches the default branch and throws.
                case nameof(SetTimeZone):
                {
                    var setTimezoneResponseCommand = successMessage.Result.To<SetTimeZoneResponseCommand>();
                    break;
                }
                default:
                    throw new MatterUnknownClusterSuccessResultException($"No success handler for response to device command {commandName}.");
            }
        }

        
        protected override void SetAttributeCore(uint attributeId, object value) {
            var matterAttributeId = (AttributeId) attributeId;
        
            switch (matterAttributeId) {
                case AttributeId.UTCTime:
                    // The explicit null check matters because Convert.ToUInt64 would turn null
                    // into 0, which would then appear as a real timestamp instead of no value.
                    UTCTimeRaw = value == null ? null : Convert.ToUInt64(value);
                    break;
                case AttributeId.Granularity:
                    // Enum and byte attributes have no null guard, and Convert.ToByte(null)
                    // returns 0.
                    Granularity = (GranularityEnum) Convert.ToByte(value);
                    break;
                case AttributeId.TimeSource:
                    TimeSource = (TimeSourceEnum) Convert.ToByte(value);
                    break;
                case AttributeId.TrustedTimeSource:
                    if (value != null) {
                        // The payload must be a JObject, and the struct is rebuilt from it on
                        // every non-null report.
                        TrustedTimeSource = new TrustedTimeSourceStruct((JObject) value);
                    } else {
                        // Do not overwrite previous trusted time source with null
                    }
                    
                    break;
                case AttributeId.DefaultNTP:
                    // This is a direct cast, so null stays null and a value that is not a string
                    // throws InvalidCastException.
                    DefaultNTP = (string) value;
                    break;
                case AttributeId.TimeZone:
                    // The list is replaced rather than cleared, so a reader holding the previous
                    // list keeps its old contents. Null means empty, and each element must be a
                    // JObject.
                    TimeZone = new();
                    var timezoneJArray = (JArray) value ?? new JArray();
                    foreach (var timezone in timezoneJArray) {
                        TimeZone.Add(new TimeZoneStruct((JObject) timezone));
                    }
                    break;
                case AttributeId.DSTOffset:
                    // Uses the same rebuild rules as TimeZone: a null report gives an empty list
                    // and each element is cast to JObject.
                    DSTOffset = new();
                    var dstOffsetJArray = (JArray) value ?? new JArray();
                    foreach (var dstOffsetElement in dstOffsetJArray) {
                        DSTOffset.Add(new DSTOffsetStruct((JObject) dstOffsetElement));
                    }
                    break;
                case AttributeId.LocalTime:
                    // Uses the same null guard as UTCTime, so a null report keeps LocalTime null.
                    LocalTimeRaw = value == null ? null : Convert.ToUInt64(value);
                    break;
                case AttributeId.TimeZoneDatabase:
                    TimeZoneDatabase = (TimeZoneDatabaseEnum) Convert.ToByte(value);
                    break;
                case AttributeId.NTPServerAvailable:
                    // Convert.ToBoolean maps null to false and any nonzero number to true.
                    NTPServerAvailable = Convert.ToBoolean(value);
                    break;
                case AttributeId.TimeZoneListMaxSize:
                    // Convert.ToByte throws OverflowException for numbers outside 0 to 255. The
                    // same applies to DSTOffsetListMaxSize below.
                    TimeZoneListMaxSize = Convert.ToByte(value);
                    break;
                case AttributeId.DSTOffsetListMaxSize:
                    DSTOffsetListMaxSize = Convert.ToByte(value);
                    break;
                case AttributeId.SupportsDNSResolve:
                    SupportsDNSResolve = Convert.ToBoolean(value);
                    break;
                default:
                    // Unlisted attribute IDs surface as an exception rather than being silently
                    // dropped.
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
    }
}
