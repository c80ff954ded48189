using System;
using System.Collections.Generic;
using System.ComponentModel;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Enums.EthernetNetworkDiagnostics;
using RenriLia.Matter.Models.MatterMessageModels;

namespace RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement;

/// <summary>
/// Driver representation of the Matter Ethernet Network Diagnostics cluster.
/// </summary>
[Serializable]
public class EthernetNetworkDiagnosticsCluster : ClusterBase
{
    /// <summary>
    /// Bit positions follow the cluster feature map: bit 0 is packet counts and bit 1 is error
    /// counts, so a FeatureMap of 3 reads as both.
    /// </summary>
    [Flags]
    private enum Features
    {
        [Description("Packet Counts")] PKTCNT = 1 << 0,
        [Description("Error Counts")] ERRCNT = 1 << 1
    }

    /// <summary>
    /// These three fields are nullable because the device may report them as null; the counters
    /// below are not.
    /// </summary>
    private PHYRateEnum? _PHYRate;
    private bool? _FullDuplex;
    private ulong _PacketRxCount;
    private ulong _PacketTxCount;
    private ulong _TxErrCount;
    private ulong _CollisionCount;
    private ulong _OverrunCount;
    private bool? _CarrierDetect;
    private ulong _TimeSinceReset;

    public EthernetNetworkDiagnosticsCluster(List<AttributeValueObject> attributeValueObjects)
        : base(ClusterId.EthernetNetworkDiagnostics, "Ethernet Network Diagnostics", attributeValueObjects)
    {
    }

    public EthernetNetworkDiagnosticsCluster()
    {
    }

    // All attribute IDs from the Matter 1.4 spec
    private enum AttributeId
    {
        /// <summary>
        /// Member order gives the wire attribute ID, starting at 0 for PHYRate; do not reorder or
        /// insert members.
        /// </summary>
        PHYRate,
        FullDuplex,
        PacketRxCount,
        PacketTxCount,
        TxErrCount,
        CollisionCount,
        OverrunCount,
        CarrierDetect,
        TimeSinceReset
    }

    /// <inheritdoc />
    [NodeSettingAttribute(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision => 1;

    /// <summary>
    /// Reinterprets the base FeatureMap value; bits with no named member are kept but get no
    /// description in the text.
    /// </summary>
    private Features SupportedFeatures => (Features)FeatureMap;

    /// <summary>
    /// String representation of <see cref="Features"/>.
    /// </summary>
    [NodeSettingAttribute(DisplayName = "Supported Features", Category = "Info",
        Description = "Cluster features supported by the device",
        ReadOnly = true)]
    public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

    /// <inheritdoc />
    [NodeSettingAttribute(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
    public override ClusterType ClusterType => ClusterType.Utility;

    /// <summary>
    /// Speed in Mb/s of the Current Ethernet Physical Interface.
    /// </summary>
    [NodeSettingAttribute(DisplayName = "PHY Rate", ReadOnly = true)]
    public PHYRateEnum? PHYRate
    {
        get => _PHYRate;
        set
        {
            _PHYRate = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Indicates whether the Current Ethernet Physical Interface is capable of full-duplex operation.
    /// </summary>
    [NodeSettingAttribute(DisplayName = "Full Duplex", ReadOnly = true)]
    public bool? FullDuplex
    {
        get => _FullDuplex;
        set
        {
            _FullDuplex = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Represents the received packet count of all traffic on the primary Ethernet interface.
    /// </summary>
    [NodeSettingAttribute(DisplayName = "Packet Rx Count", ReadOnly = true)]
    public ulong PacketRxCount
    {
        get => _PacketRxCount;
        set
        {
            _PacketRxCount = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Represents the transmitted packet count of all traffic on the primary Ethernet interface.
    /// </summary>
    [NodeSettingAttribute(DisplayName = "Packet Tx Count", ReadOnly = true)]
    public ulong PacketTxCount
    {
        get => _PacketTxCount;
        set
        {
            _PacketTxCount = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Count of the number of times the Ethernet transmitter on a given Node has reported an error.
    /// </summary>
    [NodeSettingAttribute(DisplayName = "Tx Error Count", ReadOnly = true)]
    public ulong TxErrCount
    {
        get => _TxErrCount;
        set
        {
            _TxErrCount = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Represents the count of collision frame experienced on a given Node.
    /// </summary>
    [NodeSettingAttribute(DisplayName = "Collision Count", ReadOnly = true)]
    public ulong CollisionCount
    {
        get => _CollisionCount;
        set
        {
            _CollisionCount = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Represents the count of the number of times the Ethernet receiver on a given Node has run out of buffer space.
    /// </summary>
    [NodeSettingAttribute(DisplayName = "Overrun Count", ReadOnly = true)]
    public ulong OverrunCount
    {
        get => _OverrunCount;
        set
        {
            _OverrunCount = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Indicates whether a carrier transition from active to not active or not active to active has occured on a given Node’s Ethernet interface.
    /// </summary>
    [NodeSettingAttribute(DisplayName = "Carrier Detect", ReadOnly = true)]
    public bool? CarrierDetect
    {
        get => _CarrierDetect;
        set
        {
            _CarrierDetect = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// The time since the last Ethernet counts reset event. E.g. A power off or triggered by the ResetCounts command.
    /// </summary>
    [NodeSettingAttribute(DisplayName = "Time Since Reset", ReadOnly = true)]
    public ulong TimeSinceReset
    {
        get => _TimeSinceReset;
        set
        {
            _TimeSinceReset = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Resets all Ethernet counts. These counts are provided by the PacketRxCount, PacketTxCount, TxErrCount, CollisionCount and OverrunCount attributes.
    /// </summary>
    [NodeFunction(DisplayName = "Reset Counts")]
    public void ResetCounts()
    {
        // Sent without a payload; the counter properties change only once the device reports new
        // attribute values.
        SendDeviceCommand("ResetCounts");
    }

    protected override void SetAttributeCore(uint attributeId, object value)
    {
        switch ((AttributeId)attributeId)
        {
            case AttributeId.PHYRate:
                // Null is kept as null rather than converted, since Convert.ToByte(null) would
                // produce 0 and be shown as a real rate.
                PHYRate = value == null ? null : (PHYRateEnum)Convert.ToByte(value);
                break;
            case AttributeId.FullDuplex:
                // Null is passed through as unknown, which Convert.ToBoolean(null) would otherwise
                // turn into false.
                FullDuplex = value == null ? null : Convert.ToBoolean(value);
                break;
            case AttributeId.PacketRxCount:
                // The counters are not nullable, so a null value becomes 0 through Convert; a
                // negative or oversized value throws an OverflowException.
                PacketRxCount = Convert.ToUInt64(value);
                break;
            case AttributeId.PacketTxCount:
                PacketTxCount = Convert.ToUInt64(value);
                break;
            case AttributeId.TxErrCount:
                TxErrCount = Convert.ToUInt64(value);
                break;
            case AttributeId.CollisionCount:
                CollisionCount = Convert.ToUInt64(value);
                break;
            case AttributeId.OverrunCount:
                OverrunCount = Convert.ToUInt64(value);
                break;
            case AttributeId.CarrierDetect:
                // Null is preserved, like FullDuplex, so an unreported carrier state is not shown
                // as false.
                CarrierDetect = value == null ? null : Convert.ToBoolean(value);
                break;
            case AttributeId.TimeSinceReset:
                // A null value becomes 0 here, which cannot be told apart from a device that has
                // just reset.
                TimeSinceReset = Convert.ToUInt64(value);
                break;

            default:
                // Unlisted IDs, including any beyond TimeSinceReset, are rejected here.
                throw new MatterUnknownAttributeException(
                    $"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
        }
    }
}
