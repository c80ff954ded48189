/*
 * Exposes the three OTA software update provider commands of a Matter cluster as node functions.
 * Each command method wraps its arguments in a request model and passes it to SendDeviceCommand,
 * using the enum member name as the command name. The cluster holds no attribute state, and any
 * attempt to set an attribute throws.
 */
using System;
using System.Collections.Generic;
using BOSCommon;
using BOSCommon.Drivers.Matter;
using BOSCommon.Log.Common;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.Commands.OTASoftwareUpdateProvider.Request;
using RenriLia.Matter.Models.Commands.OTASoftwareUpdateProvider.Response;
using RenriLia.Matter.Models.Enums.OTASoftwareUpdateProvider;
using RenriLia.Matter.Models.MatterMessageModels;

namespace RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement;

[Serializable]
public class OTASoftwareUpdateProviderCluster : ClusterBase
{
    /// <summary>
    /// The member names are sent as command names through ToString, so renaming a member changes
    /// what is sent to the device.
    /// </summary>
    private enum RespondableCommand
    {
        QueryImage,
        ApplyUpdateRequest,
        NotifyUpdateApplied
    }

    public OTASoftwareUpdateProviderCluster(List<AttributeValueObject> attributeValueObjects)
        : base(ClusterId.OTASoftwareUpdateProvider, "OTA Software Update Provider", attributeValueObjects)
    {
    }

    public OTASoftwareUpdateProviderCluster()
    {
    }

    [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision => 1;

    [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
    public override ClusterType ClusterType => ClusterType.Utility;

    [NodeFunction(DisplayName = "Query Image")]
    public void QueryImage(ushort vendorId, ushort productId, uint softwareVersion, List<DownloadProtocol> protocolsSupported, ushort hardwareVersion, string location, bool requestorCanConsent, string metadataForProvider)
    {
        // The protocol list and the strings are passed to the request model as given, without
        // checks here.
        QueryImageCommand value = new QueryImageCommand(vendorId, productId, softwareVersion, protocolsSupported, hardwareVersion, location, requestorCanConsent, metadataForProvider);
        SendDeviceCommand(RespondableCommand.QueryImage.ToString(), value);
    }

    [NodeFunction(DisplayName = "Apply Update Request")]
    public void ApplyUpdateRequest(string updateToken, uint newVersion)
    {
        ApplyUpdateRequestCommand value = new ApplyUpdateRequestCommand(updateToken, newVersion);
        SendDeviceCommand(RespondableCommand.ApplyUpdateRequest.ToString(), value);
    }

    [NodeFunction(DisplayName = "Notify Update Applied")]
    public void NotifyUpdateApplied(string updateToken, uint softwareVersion)
    {
        NotifyUpdateAppliedCommand value = new NotifyUpdateAppliedCommand(updateToken, softwareVersion);
        SendDeviceCommand(RespondableCommand.NotifyUpdateApplied.ToString(), value);
    }

    /// <summary>
    /// There is no attribute handling for this cluster, so every attribute id, known or not, throws
    /// MatterUnknownAttributeException.
    /// </summary>
    protected override void SetAttributeCore(uint attributeId, object value)
    {
        throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
    }
}
