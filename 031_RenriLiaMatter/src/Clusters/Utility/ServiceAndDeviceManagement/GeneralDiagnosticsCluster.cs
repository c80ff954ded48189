/*
 * Mirrors a device's general-diagnostics cluster as observable properties. Attribute reports
 * arrive through SetAttributeCore, which converts each raw value (a JSON array or a scalar) and
 * assigns it through a property setter that raises change notifications. Those notifications also
 * cover derived read-only values such as uptime in hours or days and the has-fault flags. Node
 * functions build request objects and pass them to SendDeviceCommand under a command-name string,
 * and HandleSuccessResponse later switches on that same string to pick the response type, so the
 * names must stay in step. HandleEvent dispatches the four event IDs the same way, and unknown
 * attribute IDs, event IDs or command names throw.
 */
using BOSCommon;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Commands.GeneralDiagnostics.Request;
using RenriLia.Matter.Models.Commands.GeneralDiagnostics.Response;
using RenriLia.Matter.Models.Enums.GeneralDiagnostics;
using RenriLia.Matter.Models.Events.GeneralDiagnostics;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.GeneralDiagnostics;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement
{
    [Serializable]
    public class GeneralDiagnosticsCluster : ClusterBase
    {
        /// <summary>
        /// Flag values read out of the inherited FeatureMap; only bit 0x01 is named here.
        /// </summary>
        [Flags]
        private enum Features
        {
            [Description("Data Model Test")]
            DMTEST = 0x01,
        }

        enum RespondableCommand
        {
            TimeSnapshot,
            PayloadTest
        }

        /// <summary>
        /// Values are the attribute IDs received in SetAttributeCore: the first nine run 0 to 8 by
        /// position, then the list skips to 10 and 11, so an ID of 9 matches no case and reaches
        /// the default throw. Trailing comments give the wire type each is converted from.
        /// </summary>
        private enum AttributeId
        {
            NetworkInterfaces,          // list
            RebootCount,                // uint16
            UpTime,                     // uint64
            TotalOperationalHours,      // uint32
            BootReason,                 // enum
            ActiveHardwareFaults,       // list of enums
            ActiveRadioFaults,          // list of enums
            ActiveNetworkFaults,        // list of enums
            TestEventTriggersEnabled,   // bool
            AverageWearCount = 10,      // uint32
            MaxPathsPerInvoke = 11,     // uint16
        }

        /// <summary>
        /// Event IDs 0 to 3 by position; HandleEvent casts the incoming uint straight to this enum,
        /// so any other ID falls to its default branch.
        /// </summary>
        private enum EventId
        {
            HardwareFaultChange,
            RadioFaultChange,
            NetworkFaultChange,
            BootReason
        }
        /// <summary>
        /// Reinterprets the base FeatureMap as Features flags; for example, a FeatureMap of 1
        /// yields DMTEST.
        /// </summary>
        private Features SupportedFeatures { get => (Features)FeatureMap; }

        /// <summary>
        /// Both constructors start the four list properties as empty lists, so their getters read
        /// as empty rather than null before any attribute report arrives.
        /// </summary>
        public GeneralDiagnosticsCluster(List<AttributeValueObject> attributeValueObjects)
            : base((ClusterId)51, "General Diagnostics", attributeValueObjects)
        {
            NetworkInterfaces = new List<NetworkInterface>();
            ActiveHardwareFaults = new List<HardwareFaultEnum>();
            ActiveRadioFaults = new List<RadioFaultEnum>();
            ActiveNetworkFaults = new List<NetworkFaultEnum>();
        }
        /// <summary>
        /// Same empty-list setup as the other constructor, but it calls the base parameterless
        /// constructor.
        /// </summary>
        public GeneralDiagnosticsCluster() : base()
        {
            NetworkInterfaces = new List<NetworkInterface>();
            ActiveHardwareFaults = new List<HardwareFaultEnum>();
            ActiveRadioFaults = new List<RadioFaultEnum>();
            ActiveNetworkFaults = new List<NetworkFaultEnum>();
        }

        #region Node Settings

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 3;

        /// <summary>
        /// The text is recomputed from SupportedFeatures by EnumHelper on every read, so it follows
        /// the current FeatureMap.
        /// </summary>
        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]

        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Utility;

        /// <summary>
        /// Derived from UpTime seconds and rounded to two places with Math.Round's default to-even
        /// midpoint rule; for example, 90000 s gives 25 hours. It has no setter, so its
        /// notifications come from UpTime's setter and SetAttributeCore.
        /// </summary>
        [NodeValue(DisplayName = "Uptime (Hours)", ReadOnly = true, Description = "Time since last reboot in hours", Template = "Label")]
        public double UptimeHours => Math.Round(UpTime / 3600d, 2);

        /// <summary>
        /// Same source divided by 86400; 90000 s gives 1.0416…, which rounds to 1.04 days.
        /// </summary>
        [NodeValue(DisplayName = "Uptime (Days)", ReadOnly = true, Description = "Time since last reboot in days", Template = "Label")]
        public double UptimeDays => Math.Round(UpTime / 86400d, 2);

        /// <summary>
        /// The null-conditional makes a null list compare as false instead of throwing; its
        /// notifications come from the ActiveHardwareFaults setter and SetAttributeCore.
        /// </summary>
        [NodeValue(DisplayName = "Has Hardware Faults", ReadOnly = true, Description = "Indicates if any hardware faults are active", Template = "Alert")]
        public bool HasHardwareFaults => ActiveHardwareFaults?.Count > 0;

        /// <summary>
        /// Same null-safe count test as HasHardwareFaults, driven by ActiveRadioFaults.
        /// </summary>
        [NodeValue(DisplayName = "Has Radio Faults", ReadOnly = true, Description = "Indicates if any radio faults are active", Template = "Alert")]
        public bool HasRadioFaults => ActiveRadioFaults?.Count > 0;

        /// <summary>
        /// Same null-safe count test, driven by ActiveNetworkFaults.
        /// </summary>
        [NodeValue(DisplayName = "Has Network Faults", ReadOnly = true, Description = "Indicates if any network faults are active", Template = "Alert")]
        public bool HasNetworkFaults => ActiveNetworkFaults?.Count > 0;

        #endregion

        #region Cluster Properties

        [NodeSetting(DisplayName = "Network Interfaces", ReadOnly = true, Hidden = true, Description = "List of network interfaces on the device")]
        public List<NetworkInterface> NetworkInterfaces
        {
            get => _networkInterfaces;
            // Replaces the whole list reference and notifies once; Add calls on the list
            // afterwards do not pass through here.
            set
            {
                _networkInterfaces = value;
                OnPropertyChanged(nameof(NetworkInterfaces));
            }
        }
        private List<NetworkInterface> _networkInterfaces;

        [NodeSetting(DisplayName = "Reboot Count", ReadOnly = true, Description = "Count of device reboots since first boot")]
        public ushort RebootCount
        {
            get => _rebootCount;
            set
            {
                _rebootCount = value;
                OnPropertyChanged(nameof(RebootCount));
            }
        }
        private ushort _rebootCount;

        [NodeValue(DisplayName = "Up Time (seconds)", ReadOnly = true, Hidden = true, Description = "Time in seconds since last reboot")]
        public ulong UpTime
        {
            get => _upTime;
            // Notifies the two derived uptime values as well as UpTime itself, since they have no
            // setters of their own.
            set
            {
                _upTime = value;
                OnPropertyChanged(nameof(UptimeHours));
                OnPropertyChanged(nameof(UptimeDays));
                OnPropertyChanged(nameof(UpTime));
            }
        }
        private ulong _upTime;

        [NodeSetting(DisplayName = "Total Operational Hours", ReadOnly = true, Description = "Total operational hours since first boot")]
        public uint TotalOperationalHours
        {
            get => _totalOperationalHours;
            set
            {
                _totalOperationalHours = value;
                OnPropertyChanged(nameof(TotalOperationalHours));
            }
        }
        private uint _totalOperationalHours;

        [NodeSetting(DisplayName = "Boot Reason", ReadOnly = true, Description = "Reason for the most recent boot")]
        public BootReasonEnum BootReason
        {
            get => _bootReason;
            set
            {
                _bootReason = value;
                OnPropertyChanged(nameof(BootReason));
            }
        }
        private BootReasonEnum _bootReason;

        [NodeSetting(DisplayName = "Active Hardware Faults", ReadOnly = true, Description = "List of currently active hardware faults")]
        public List<HardwareFaultEnum> ActiveHardwareFaults
        {
            get => _activeHardwareFaults;
            set
            {
                // Raises HasHardwareFaults alongside the list because that flag is computed from
                // it; the radio and network setters below follow the same pattern.
                _activeHardwareFaults = value;
                OnPropertyChanged(nameof(HasHardwareFaults));
                OnPropertyChanged(nameof(ActiveHardwareFaults));
            }
        }
        private List<HardwareFaultEnum> _activeHardwareFaults;

        [NodeSetting(DisplayName = "Active Radio Faults", ReadOnly = true, Description = "List of currently active radio faults")]
        public List<RadioFaultEnum> ActiveRadioFaults
        {
            get => _activeRadioFaults;
            set
            {
                _activeRadioFaults = value;
                OnPropertyChanged(nameof(HasRadioFaults));
                OnPropertyChanged(nameof(ActiveRadioFaults));
            }
        }
        private List<RadioFaultEnum> _activeRadioFaults;

        [NodeSetting(DisplayName = "Active Network Faults", ReadOnly = true, Description = "List of currently active network faults")]
        public List<NetworkFaultEnum> ActiveNetworkFaults
        {
            get => _activeNetworkFaults;
            set
            {
                _activeNetworkFaults = value;
                OnPropertyChanged(nameof(HasNetworkFaults));
                OnPropertyChanged(nameof(ActiveNetworkFaults));
            }
        }
        private List<NetworkFaultEnum> _activeNetworkFaults;

        [NodeSetting(DisplayName = "Test Event Triggers Enabled", ReadOnly = true, Hidden = true, Description = "Indicates if test event triggers are enabled")]
        public bool TestEventTriggersEnabled
        {
            get => _testEventTriggersEnabled;
            set
            {
                _testEventTriggersEnabled = value;
                OnPropertyChanged(nameof(TestEventTriggersEnabled));
            }
        }
        private bool _testEventTriggersEnabled;

        [NodeSetting(DisplayName = "Average Wear Count", ReadOnly = true, Hidden = true, Description = "Count of complete data write cycles on storage media")]
        public uint AverageWearCount
        {
            get => _averageWearCount;
            set
            {
                _averageWearCount = value;
                OnPropertyChanged(nameof(AverageWearCount));
            }
        }
        private uint _averageWearCount;

        [NodeSetting(DisplayName = "Max Paths Per Invoke", ReadOnly = true, Hidden = true, Description = "Maximum paths in InvokeRequests")]
        public ushort MaxPathsPerInvoke
        {
            get => _maxPathsPerInvoke;
            set
            {
                _maxPathsPerInvoke = value;
                OnPropertyChanged(nameof(MaxPathsPerInvoke));
            }
        }
        private ushort _maxPathsPerInvoke;

        #endregion

        #region Node Functions

        [NodeFunction(DisplayName = "Test Event Trigger", Description = "Triggers a test event for certification testing", Hidden = true)]
        public void TestEventTrigger(string enableKey, ulong eventTrigger)
        {
            // Wraps the key and trigger value in a TestEventTriggerCommand sent as
            // "TestEventTrigger". HandleSuccessResponse has no case for this name, so a success
            // result for it reaches the default throw.
            TestEventTriggerCommand cmd = new(enableKey, eventTrigger);
            SendDeviceCommand("TestEventTrigger", cmd);
        }

        [NodeFunction(DisplayName = "Time Snapshot", Description = "Returns a snapshot of system time information")]
        public void TimeSnapshot()
        {
            // No request body is sent; the reply is matched by the "TimeSnapshot" name in
            // HandleSuccessResponse.
            SendDeviceCommand("TimeSnapshot", null);
        }

        [NodeFunction(DisplayName = "Payload Test Request", Description = "Tests payload integrity (requires DMTEST feature)", Hidden = true)]
        public void PayloadTestRequest(string enableKey, byte value, ushort count)
        {
            PayloadTestRequestCommand cmd = new(enableKey, value, count);
            // "PayloadTestRequest" is also the name HandleSuccessResponse matches in order to read
            // a PayloadTestResponseCommand.
            SendDeviceCommand("PayloadTestRequest", cmd);
        }

        #endregion

        /// <summary>
        /// Casts the raw event ID to EventId and converts the payload with To&lt;&gt; into the
        /// model for that event. IDs outside 0 to 3 throw MatterUnknownClusterEventException with
        /// the raw ID in its message.
        /// </summary>
        public override void HandleEvent(uint eventId, JToken data)
        {
            switch ((EventId)eventId)
            {
                case EventId.HardwareFaultChange:
                    data.To<HardwareFaultChangeEvent>();
                    break;
                case EventId.RadioFaultChange:
                    data.To<RadioFaultChangeEvent>();
                    break;
                case EventId.NetworkFaultChange:
                    data.To<NetworkFaultChangeEvent>();
                    break;
                case EventId.BootReason:
                    data.To<BootReasonEvent>();
                    break;
                default:
                    throw new MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");
            }
        }

        public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            // The name is read back from the original request's "command_name" argument, which
            // pairs a success result with the command that was sent; only the two commands that
            // return a payload have cases.
            string commandName = requestedCommand.GetArgument<string>("command_name");
            switch (commandName)
            {
                case "TimeSnapshot":
                    successMessage.Result.To<TimeSnapshotResponseCommand>();
                    break;
                case "PayloadTestRequest":
                    successMessage.Result.To<PayloadTestResponseCommand>();
                    break;
                default:
                    throw new MatterUnknownClusterSuccessResultException($"No success handler for response to device command {commandName}.");
            }
        }

        /// <summary>
        /// Converts one raw attribute value by ID and assigns it through the public setter so
        /// change notifications fire. List attributes take a JArray, and null becomes an empty
        /// list. Scalars go through Convert, which throws OverflowException when a number exceeds
        /// the target type, for example 70000 for a uint16 attribute.
        /// </summary>
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            var attribute = (AttributeId)attributeId;
            switch (attribute)
            {
                case AttributeId.NetworkInterfaces:
                    // A fresh list is assigned first and then filled in place, so the setter's
                    // notification is raised while the list is still empty; each element must be a
                    // JObject or the cast throws.
                    NetworkInterfaces = new List<NetworkInterface>();
                    // The ?? covers only null; a non-null value that is not a JArray throws
                    // InvalidCastException at the cast.
                    foreach (JToken item in (JArray)value ?? new JArray())
                    {
                        NetworkInterface newItem = new NetworkInterface((JObject)item);
                        NetworkInterfaces.Add(newItem);
                    }
                    break;
                case AttributeId.RebootCount:
                    RebootCount = Convert.ToUInt16(value);
                    break;
                case AttributeId.UpTime:
                    UpTime = Convert.ToUInt64(value);
                    // Raises the derived uptime values again, in addition to the notifications
                    // from the setter.
                    ForcePropertyChange(nameof(UptimeHours));
                    ForcePropertyChange(nameof(UptimeDays));
                    break;
                case AttributeId.TotalOperationalHours:
                    TotalOperationalHours = Convert.ToUInt32(value);
                    break;
                case AttributeId.BootReason:
                    // The enum is read from a single byte, so values over 255 throw in
                    // Convert.ToByte.
                    BootReason = (BootReasonEnum)Convert.ToByte(value);
                    break;
                case AttributeId.ActiveHardwareFaults:
                    ActiveHardwareFaults = new List<HardwareFaultEnum>();
                    // Each element is taken as a JValue and read as a byte before the enum cast; a
                    // nested object or array element fails the JValue cast.
                    foreach (JValue item in (JArray)value ?? new JArray())
                    {
                        HardwareFaultEnum newItem = (HardwareFaultEnum)item.Value<byte>();
                        ActiveHardwareFaults.Add(newItem);
                    }
                    // Raised after the loop so the flag is announced with the filled list; the
                    // setter's earlier notice came while the list was empty.
                    ForcePropertyChange(nameof(HasHardwareFaults));
                    break;
                case AttributeId.ActiveRadioFaults:
                    ActiveRadioFaults = new List<RadioFaultEnum>();
                    foreach (JValue item in (JArray)value ?? new JArray())
                    {
                        RadioFaultEnum newItem = (RadioFaultEnum)item.Value<byte>();
                        ActiveRadioFaults.Add(newItem);
                    }
                    // Same post-fill notice for the radio-fault flag.
                    ForcePropertyChange(nameof(HasRadioFaults));
                    break;
                case AttributeId.ActiveNetworkFaults:
                    ActiveNetworkFaults = new List<NetworkFaultEnum>();
                    foreach (JValue item in (JArray)value ?? new JArray())
                    {
                        NetworkFaultEnum newItem = (NetworkFaultEnum)item.Value<byte>();
                        ActiveNetworkFaults.Add(newItem);
                    }
                    // Same post-fill notice for the network-fault flag.
                    ForcePropertyChange(nameof(HasNetworkFaults));
                    break;
                case AttributeId.TestEventTriggersEnabled:
                    TestEventTriggersEnabled = Convert.ToBoolean(value);
                    break;
                case AttributeId.AverageWearCount:
                    AverageWearCount = Convert.ToUInt32(value);
                    break;
                case AttributeId.MaxPathsPerInvoke:
                    MaxPathsPerInvoke = Convert.ToUInt16(value);
                    break;
                default:
                    // Reached by ID 9, by any ID above 11, and by any other value not listed in
                    // AttributeId.
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
    }
}
