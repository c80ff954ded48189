/*
 * Mirrors a device's Wi-Fi diagnostics as nullable read-only node settings: BSSID, security type,
 * Wi-Fi version, channel, RSSI, and beacon, packet, rate and overrun figures. SetAttributeCore
 * converts each raw attribute report and writes it through the matching property, whose setter
 * raises a change notification. A null report sets the property back to null. HandleEvent turns
 * the three supported device events into log messages tagged with the node and endpoint IDs.
 * ResetCounts forwards a reset command to the device, and unknown attribute or event IDs throw.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Enums.WifiNetworkDiagnostics;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement
{
    [Serializable]
    public class WiFiNetworkDiagnosticsCluster : ClusterBase
    {
        /// <summary>
        /// Leaves every diagnostic property null until values are assigned.
        /// </summary>
        public WiFiNetworkDiagnosticsCluster()
        {
        }

        /// <summary>
        /// Passes cluster ID 0x0036, the display name and the incoming attribute values to the base
        /// constructor.
        /// </summary>
        public WiFiNetworkDiagnosticsCluster(System.Collections.Generic.List<AttributeValueObject> attributeValueObjects) : base((ClusterId)0x0036, "WiFi Network Diagnostics", attributeValueObjects)
        {
        }

        #region Bitmap Enums

        /// <summary>
        /// Bit 0 marks packet count support and bit 1 marks error count support. A FeatureMap of 3
        /// yields both flags, 2 yields only ERRCNT, and 0 yields none.
        /// </summary>
        [Flags]
        private enum Features
        {
            /// <summary>
            /// WiFi packet counts support.
            /// </summary>
            [Description("Packet Counts")] PKTCNT     = (1 << 0),

            /// <summary>
            /// WiFi error counts support.
            /// </summary>
            [Description("Error Counts")] ERRCNT     = (1 << 1)
        }

        /// <summary>
        /// FeatureMap is narrowed to int before the flags cast, so only its low bits decide the
        /// flags that FeaturesString describes through EnumHelper.
        /// </summary>
        private Features SupportedFeatures => (Features)(int)FeatureMap;

        #endregion

        #region Enums and Structs

        /// <summary>
        /// Event IDs that HandleEvent dispatches on. IDs 0 to 2 produce a log line, and any other
        /// ID throws.
        /// </summary>
        private enum EventId : uint
        {
            Disconnection       = 0x00,
            AssociationFailure  = 0x01,
            ConnectionStatus    = 0x02
        }

        #endregion

        #region Attribute Access Machinery

        /// <summary>
        /// Thirteen attribute IDs, 0x0000 through 0x000C, and SetAttributeCore has a case for each
        /// one.
        /// </summary>
        private enum AttributeId : uint
        {
            BSSID                    = 0x0000,
            SecurityType             = 0x0001,
            WiFiVersion              = 0x0002,
            ChannelNumber            = 0x0003,
            RSSI                     = 0x0004,
            BeaconLostCount          = 0x0005,
            BeaconRxCount            = 0x0006,
            PacketMulticastRxCount   = 0x0007,
            PacketMulticastTxCount   = 0x0008,
            PacketUnicastRxCount     = 0x0009,
            PacketUnicastTxCount     = 0x000A,
            CurrentMaxRate           = 0x000B,
            OverrunCount             = 0x000C
        }
        #endregion


        #region Public Attributes

        /// <summary>
        /// Revision reported to the node settings UI for this cluster implementation.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;

        /// <summary>
        /// A string containing a human-readable descriptions of the enabled features of this cluster, as per its feature map.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

        [NodeSettingAttribute(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Utility;        

        string _BSSID;
        [NodeSettingAttribute(DisplayName = "BSSID", ReadOnly = true)]
        public string BSSID
        {
            get { return _BSSID; }
            set
            {
                // This setter and every one below store the value unconditionally and raise
                // OnPropertyChanged even when it equals the old value, so a repeated report still
                // notifies listeners.
                _BSSID = value;
                OnPropertyChanged(nameof(BSSID));
            }
        }

        /// <summary>
        /// The current WiFiSecurity.
        /// </summary>
        SecurityTypeEnum? _securityType;
        [NodeSettingAttribute(DisplayName = "Security Type", ReadOnly = true)]
        public SecurityTypeEnum? SecurityType
        {
            get { return _securityType; }
            set
            {
                _securityType = value;
                OnPropertyChanged(nameof(SecurityType));
            }
        }

        /// <summary>
        /// The current WiFiVersion.
        /// </summary>
        WiFiVersionEnum? _wiFiVersion;
        [NodeSettingAttribute(DisplayName = "WiFi Version", ReadOnly = true)]
        public WiFiVersionEnum? WiFiVersion
        {
            get { return _wiFiVersion; }
            set
            {
                _wiFiVersion = value;
                OnPropertyChanged(nameof(WiFiVersion));
            }
        }

        /// <summary>
        /// The current 802.11 channel number.
        /// </summary>
        ushort? _channelNumber;
        [NodeSettingAttribute(DisplayName = "Channel Number", ReadOnly = true)]
        public ushort? ChannelNumber
        {
            get { return _channelNumber; }
            set
            {
                _channelNumber = value;
                OnPropertyChanged(nameof(ChannelNumber));
            }
        }

        /// <summary>
        /// The current RSSI in dBm.
        /// </summary>
        sbyte? _RSSI;
        /// <summary>
        /// Held as sbyte, so only readings from -128 to 127 dBm fit. SetAttributeCore throws for
        /// anything outside that range.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "RSSI", ReadOnly = true)]
        public sbyte? RSSI
        {
            get { return _RSSI; }
            set
            {
                _RSSI = value;
                OnPropertyChanged(nameof(RSSI));
            }
        }

        /// <summary>
        /// The current Beacon Lost Count.
        /// </summary>
        uint? _beaconLostCount;
        /// <summary>
        /// The beacon and packet counters use uint, so a report must be between 0 and 4294967295 to
        /// convert.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Beacon Lost Count", ReadOnly = true)]
        public uint? BeaconLostCount
        {
            get { return _beaconLostCount; }
            set
            {
                _beaconLostCount = value;
                OnPropertyChanged(nameof(BeaconLostCount));
            }
        }

        /// <summary>
        /// The current Beacon Rx Count.
        /// </summary>
        uint? _beaconRxCount;
        [NodeSettingAttribute(DisplayName = "Beacon Rx Count", ReadOnly = true)]
        public uint? BeaconRxCount
        {
            get { return _beaconRxCount; }
            set
            {
                _beaconRxCount = value;
                OnPropertyChanged(nameof(BeaconRxCount));
            }
        }

        /// <summary>
        /// The current Packet Multicast Rx Count.
        /// </summary>
        uint? _packetMulticastRxCount;
        [NodeSettingAttribute(DisplayName = "Packet Multicast Rx Count", ReadOnly = true)]
        public uint? PacketMulticastRxCount
        {
            get { return _packetMulticastRxCount; }
            set
            {
                _packetMulticastRxCount = value;
                OnPropertyChanged(nameof(PacketMulticastRxCount));
            }
        }

        /// <summary>
        /// The current Packet Multicast Tx Count.
        /// </summary>
        uint? _packetMulticastTxCount;
        [NodeSettingAttribute(DisplayName = "Packet Multicast Tx Count", ReadOnly = true)]
        public uint? PacketMulticastTxCount
        {
            get { return _packetMulticastTxCount; }
            set
            {
                _packetMulticastTxCount = value;
                OnPropertyChanged(nameof(PacketMulticastTxCount));
            }
        }

        /// <summary>
        /// The current Packet Unicast Rx Count.
        /// </summary>
        uint? _packetUnicastRxCount;
        [NodeSettingAttribute(DisplayName = "Packet Unicast Rx Count", ReadOnly = true)]
        public uint? PacketUnicastRxCount
        {
            get { return _packetUnicastRxCount; }
            set
            {
                _packetUnicastRxCount = value;
                OnPropertyChanged(nameof(PacketUnicastRxCount));
            }
        }

        /// <summary>
        /// The current Packet Unicast Tx Count.
        /// </summary>
        uint? _packetUnicastTxCount;
        [NodeSettingAttribute(DisplayName = "Packet Unicast Tx Count", ReadOnly = true)]
        public uint? PacketUnicastTxCount
        {
            get { return _packetUnicastTxCount; }
            set
            {
                _packetUnicastTxCount = value;
                OnPropertyChanged(nameof(PacketUnicastTxCount));
            }
        }

        /// <summary>
        /// The current Current Max Rate.
        /// </summary>
        ulong? _currentMaxRate;
        /// <summary>
        /// Unlike the 32-bit counters, the rate and overrun figures are held as ulong, so any
        /// non-negative 64-bit value converts.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Current Max Rate", ReadOnly = true)]
        public ulong? CurrentMaxRate
        {
            get { return _currentMaxRate; }
            set
            {
                _currentMaxRate = value;
                OnPropertyChanged(nameof(CurrentMaxRate));
            }
        }

        /// <summary>
        /// The current Overrun Count.
        /// </summary>
        ulong? _overrunCount;
        [NodeSettingAttribute(DisplayName = "Overrun Count", ReadOnly = true)]
        public ulong? OverrunCount
        {
            get { return _overrunCount; }
            set
            {
                _overrunCount = value;
                OnPropertyChanged(nameof(OverrunCount));
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Reset Wi-Fi packet counters.
        /// </summary>
        [NodeFunctionAttribute(DisplayName = "Reset Counts")]
        public void ResetCounts()
        {
            // Sends the command by name with no arguments. This method does not clear the local
            // counter properties, so they keep their values until they are assigned again.
            SendDeviceCommand("ResetCounts", null);
        }

        #endregion

        #region Events

        /// <summary>
        /// Recieve and parse events.
        /// </summary>
        public override void HandleEvent(uint eventId, JToken data)
        {
            // The uint ID is cast to EventId without a range check, so an ID with no named member
            // lands in the default case.
            switch ((EventId)eventId)
            {
                case EventId.Disconnection:
                    // Converts the payload to the event model. When the conversion yields null,
                    // the event is skipped without logging or throwing.
                    Models.Events.WiFiNetworkDiagnostics.DisconnectionEvent disconnectionEvent = data.To<Models.Events.WiFiNetworkDiagnostics.DisconnectionEvent>();
                    if (disconnectionEvent != null)
                    {
                        // Logged at Information level with the reason code plus the node and
                        // endpoint IDs, so the log line identifies which device dropped its
                        // connection.
                        MatterServer.LogDeviceMessage(BOSCommon.Log.Common.MessageType.Information, "Matter Driver", $"Wi-Fi disconnected (Reason code: {disconnectionEvent.ReasonCode}, Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
                    }
                    break;

                case EventId.AssociationFailure:
                    Models.Events.WiFiNetworkDiagnostics.AssociationFailureEvent associationFailureEvent = data.To<Models.Events.WiFiNetworkDiagnostics.AssociationFailureEvent>();
                    if (associationFailureEvent != null)
                    {
                        // Both the failure cause and the status from the payload go into the
                        // message at Information level.
                        MatterServer.LogDeviceMessage(BOSCommon.Log.Common.MessageType.Information, "Matter Driver", $"Wi-Fi association failed (Cause: {associationFailureEvent.AssociationFailureCause}, Status: {associationFailureEvent.Status}, Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
                    }
                    break;

                case EventId.ConnectionStatus:
                    Models.Events.ThreadNetworkDiagnostics.ConnectionStatusEvent connectionStatusEvent = data.To<Models.Events.ThreadNetworkDiagnostics.ConnectionStatusEvent>();
                    if (connectionStatusEvent != null)
                    {
                        // Logged at Success level, while the disconnection and association failure
                        // events above log at Information.
                        MatterServer.LogDeviceMessage(BOSCommon.Log.Common.MessageType.Success, "Matter Driver", $"Wi-Fi connection status: {connectionStatusEvent.ConnectionStatus} (Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
                    }
                    break;

                default:
                    // Any event ID outside 0 to 2 reaches here and throws rather than being
                    // ignored.
                    throw new Exceptions.MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Turns one raw attribute value into the property's type and assigns it through the
        /// property. A null value becomes null for every attribute. A value that is out of range
        /// for the target type makes Convert throw OverflowException, and the property keeps its
        /// old value.
        /// </summary>
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.BSSID:
                    // A direct cast, so null stays null and a non-string value throws
                    // InvalidCastException.
                    BSSID = (string)value;
                    break;

                case AttributeId.SecurityType:
                    // The byte is cast to the enum without checking that it is a defined member.
                    // For example, a raw 4 becomes (SecurityTypeEnum)4, and a value above 255
                    // throws OverflowException.
                    SecurityType = value == null ? (SecurityTypeEnum?)null : (SecurityTypeEnum)Convert.ToByte(value);
                    break;

                case AttributeId.WiFiVersion:
                    // Same handling as SecurityType: any byte value is accepted as a
                    // WiFiVersionEnum, whether or not it is a named member.
                    WiFiVersion = value == null ? (WiFiVersionEnum?)null : (WiFiVersionEnum)Convert.ToByte(value);
                    break;

                case AttributeId.ChannelNumber:
                    // Accepts 0 to 65535. A negative or larger channel number throws
                    // OverflowException.
                    ChannelNumber = value == null ? (ushort?)null : Convert.ToUInt16(value);
                    break;

                case AttributeId.RSSI:
                    // For example, a report of -65 stores -65, while 200 throws OverflowException
                    // because it exceeds the sbyte range.
                    RSSI = value == null ? (sbyte?)null : Convert.ToSByte(value);
                    break;

                case AttributeId.BeaconLostCount:
                    // Each 32-bit counter case converts the same way: a negative value or one
                    // above 4294967295 throws instead of wrapping.
                    BeaconLostCount = value == null ? (uint?)null : Convert.ToUInt32(value);
                    break;

                case AttributeId.BeaconRxCount:
                    BeaconRxCount = value == null ? (uint?)null : Convert.ToUInt32(value);
                    break;

                case AttributeId.PacketMulticastRxCount:
                    PacketMulticastRxCount = value == null ? (uint?)null : Convert.ToUInt32(value);
                    break;

                case AttributeId.PacketMulticastTxCount:
                    PacketMulticastTxCount = value == null ? (uint?)null : Convert.ToUInt32(value);
                    break;

                case AttributeId.PacketUnicastRxCount:
                    PacketUnicastRxCount = value == null ? (uint?)null : Convert.ToUInt32(value);
                    break;

                case AttributeId.PacketUnicastTxCount:
                    PacketUnicastTxCount = value == null ? (uint?)null : Convert.ToUInt32(value);
                    break;

                case AttributeId.CurrentMaxRate:
                    // Converted to ulong, so a negative report throws OverflowException, and null
                    // clears the value.
                    CurrentMaxRate = value == null ? (ulong?)null : Convert.ToUInt64(value);
                    break;

                case AttributeId.OverrunCount:
                    OverrunCount = value == null ? (ulong?)null : Convert.ToUInt64(value);
                    break;

                default:
                    // Reached for any ID above 0x000C, because every lower ID has its own case.
                    throw new Exceptions.MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }

        #endregion
    }
}
