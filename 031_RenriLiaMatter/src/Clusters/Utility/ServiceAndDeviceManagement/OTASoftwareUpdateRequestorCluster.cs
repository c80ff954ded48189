/*
 * Wraps a Matter OTA software update requestor cluster, exposing its update state attributes and
 * an Announce OTA Provider command. SetAttributeCore maps incoming attribute ids onto properties
 * whose setters raise change notifications. UpdateState differs from the others: it is changed in
 * place, so a forced change notification is raised for it. HandleEvent turns version-applied and
 * download-error events into device log messages, ignores state transitions, and throws for
 * unknown event ids.
 */
using System;
using System.Collections.Generic;
using BOSCommon;
using BOSCommon.Drivers.Matter;
using BOSCommon.Log.Common;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.Commands.OTASoftwareUpdateRequestor.Request;
using RenriLia.Matter.Models.Enums.OTASoftwareUpdateRequestor;
using RenriLia.Matter.Models.Events.OTASoftwareUpdateRequestor;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.OTASoftwareUpdateRequestor;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement;

[Serializable]
public class OTASoftwareUpdateRequestorCluster : ClusterBase
{
    /// <summary>
    /// Members take implicit values 0 to 3, and the raw attribute id is cast to this enum, so id 2
    /// selects UpdateState and ids above 3 throw.
    /// </summary>
    private enum AttributeId
    {
        DefaultOTAProviders,
        UpdatePossible,
        UpdateState,
        UpdateStateProgress
    }

    /// <summary>
    /// Event ids are cast by position, so 0 is StateTransition, 1 is VersionApplied and 2 is
    /// DownloadError.
    /// </summary>
    private enum EventId
    {
        StateTransition,
        VersionApplied,
        DownloadError
    }

    private bool _updatePossible;
    private byte? _updateStateProgress;
    private List<ProviderLocation> _defaultOTAProviders = new List<ProviderLocation>();
    /// <summary>
    /// The BOSEnum is created once for the UpdateState enum type; SetAttributeCore later changes
    /// its Mode in place instead of replacing the object.
    /// </summary>
    private BOSEnum _updateState = new BOSEnum(typeof(UpdateState));

    public OTASoftwareUpdateRequestorCluster(List<AttributeValueObject> attributeValueObjects)
        : base(ClusterId.OTASoftwareUpdateRequestor, "OTA Software Update Requestor", attributeValueObjects)
    {
    }

    public OTASoftwareUpdateRequestorCluster()
    {
    }

    [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision => 1;

    [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
    public override ClusterType ClusterType => ClusterType.Utility;

    [NodeSetting(DisplayName = "Default OTA Providers")]
    public List<ProviderLocation> DefaultOTAProviders
    {
        get => _defaultOTAProviders;
        set
        {
            _defaultOTAProviders = value;
            OnPropertyChanged("DefaultOTAProviders");
        }
    }

    [NodeSetting(DisplayName = "Update Possible", ReadOnly = true)]
    public bool UpdatePossible
    {
        get => _updatePossible;
        set
        {
            _updatePossible = value;
            OnPropertyChanged("UpdatePossible");
        }
    }

    [NodeValue(DisplayName = "Update State", ReadOnly = true)]
    public BOSEnum UpdateState
    {
        get => _updateState;
        set
        {
            _updateState = value;
            OnPropertyChanged("UpdateState");
        }
    }

    [NodeValue(DisplayName = "Update State Progress", ReadOnly = true, Template = "Percent [%]")]
    public byte? UpdateStateProgress
    {
        get => _updateStateProgress;
        set
        {
            _updateStateProgress = value;
            OnPropertyChanged("UpdateStateProgress");
        }
    }

    [NodeFunction(DisplayName = "Announce OTA Provider")]
    public void AnnounceOTAProvider(ulong providerNodeId, ushort vendorId, AnnouncementReason announcementReason, string metadataForNode, ushort endpoint)
    {
        AnnounceOTAProviderCommand value = new AnnounceOTAProviderCommand(providerNodeId, vendorId, announcementReason, metadataForNode, endpoint);
        // The command name is a literal here, because this cluster has no enum of command names.
        SendDeviceCommand("AnnounceOTAProvider", value);
    }

    public override void HandleEvent(uint eventId, JToken data)
    {
        switch ((EventId)eventId)
        {
            case EventId.VersionApplied:
            {
                // The pattern match skips logging when To yields null, so a missing or
                // unconvertible payload is ignored.
                if (data.To<VersionAppliedEvent>() is VersionAppliedEvent versionAppliedEvent)
                {
                    base.MatterServer.LogDeviceMessage(MessageType.Information, "Matter Driver", $"Software version {versionAppliedEvent.SoftwareVersion} applied (Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
                }

                break;
            }
            case EventId.DownloadError:
            {
                DownloadErrorEvent eventData = data.To<DownloadErrorEvent>();
                // A software version of 0 suppresses the warning, so only failures that report a
                // nonzero version are logged.
                if (eventData != null && eventData.SoftwareVersion != 0)
                {
                    base.MatterServer.LogDeviceMessage(MessageType.Warning, "Matter Driver", $"Software update download failed (Version: {eventData.SoftwareVersion}, Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
                }

                break;
            }
            // Case order does not matter in a C# switch, so StateTransition below is still matched
            // before this default.
            default:
                throw new MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");
            // State transitions are accepted silently; only ids outside 0 to 2 reach the throw.
            case EventId.StateTransition:
                break;
        }
    }

    protected override void SetAttributeCore(uint attributeId, object value)
    {
        switch ((AttributeId)attributeId)
        {
            case AttributeId.DefaultOTAProviders:
                // The list is filled locally and assigned once, so the single change notification
                // carries the complete list; null gives an empty list.
                List<ProviderLocation> providers = new List<ProviderLocation>();
                foreach (JToken item in (JArray)(value ?? new JArray()))
                {
                    ProviderLocation provider = new ProviderLocation((JObject)item);
                    providers.Add(provider);
                }
                DefaultOTAProviders = providers;
                break;
            case AttributeId.UpdatePossible:
                // Convert.ToBoolean turns null into false.
                UpdatePossible = Convert.ToBoolean(value);
                break;
            case AttributeId.UpdateState:
                // Assigning Mode does not run the UpdateState setter, so no notification comes
                // from it, and the next line raises the change explicitly; Convert.ToByte makes
                // null 0.
                UpdateState.Mode = Convert.ToByte(value);
                ForcePropertyChange("UpdateState");
                break;
            case AttributeId.UpdateStateProgress:
                // Null is kept as null instead of becoming 0, so an unknown progress stays
                // distinct from zero percent; 50 becomes 50, while values above 255 throw.
                UpdateStateProgress = ((value == null) ? ((byte?)null) : Convert.ToByte(value));
                break;
            default:
                throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
        }
    }
}
