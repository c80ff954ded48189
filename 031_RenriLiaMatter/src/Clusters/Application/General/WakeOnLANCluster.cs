/*
 * Exposes a device's Wake on LAN MAC address and link-local address as read-only settings. Both
 * values are filled only by attribute reports routed through SetAttributeCore.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.MatterMessageModels;
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Application.General;

[Serializable()]
public class WakeOnLANCluster : ClusterBase
{
    /// <summary>
    /// Both start empty and stay empty until reported, or when a report carries null.
    /// </summary>
    private string macAddress = string.Empty;
    private string linkLocalAddress = string.Empty;

    public WakeOnLANCluster(List<AttributeValueObject> attributeValueObjects) : base((ClusterId)0b101000000011, "Wake On LAN", attributeValueObjects)
    {
    }

    public WakeOnLANCluster() : base()
    {
    }

    [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision => 1;

    [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
    public override ClusterType ClusterType => ClusterType.Application;

    [NodeSetting(DisplayName = "MAC Address", ReadOnly = true)]
    public string MACAddress
    {
        get => macAddress;
        set
        {
            macAddress = value;
            OnPropertyChanged(nameof(MACAddress));
        }
    }

    [NodeSetting(DisplayName = "Link Local Address", ReadOnly = true)]
    public string LinkLocalAddress
    {
        get => linkLocalAddress;
        set
        {
            linkLocalAddress = value;
            OnPropertyChanged(nameof(LinkLocalAddress));
        }
    }

    #region Attributes and events.

    /// <summary>
    /// Implicit ids 0 and 1, in declaration order, are compared with incoming attribute ids.
    /// </summary>
    private enum AttributeId
    {
        MACAddress,
        LinkLocalAddress
    }

    protected override void SetAttributeCore(uint attributeId, object? value)
    {
        switch ((AttributeId)attributeId)
        {
            case AttributeId.MACAddress:
                // The cast throws InvalidCastException if the value is not a string, while null
                // becomes an empty string.
                MACAddress = (string?)value ?? string.Empty;
                break;
            case AttributeId.LinkLocalAddress:
                LinkLocalAddress = (string?)value ?? string.Empty;
                break;
            default:
                // Any id other than 0 or 1 throws.
                throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
        }
    }

    #endregion
}
