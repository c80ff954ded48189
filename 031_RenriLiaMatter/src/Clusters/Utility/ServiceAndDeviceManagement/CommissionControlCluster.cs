using System;
using System.Collections.Generic;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Bitmaps.CommissionControl;
using RenriLia.Matter.Models.Commands.CommissionControl.Request;
using RenriLia.Matter.Models.Commands.CommissionControl.Response;
using RenriLia.Matter.Models.Events.CommissionControl;
using RenriLia.Matter.Models.MatterMessageModels;

namespace RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement;

/// <summary>
/// Driver representation of the Matter Commission Control cluster.
/// </summary>
[Serializable]
public class CommissionControlCluster : ClusterBase
{
    /// <summary>
    /// Raw bitmap backing the hidden setting; the visible text setting is derived from it on each
    /// read.
    /// </summary>
    private SupportedDeviceCategoryBitmap _SupportedDeviceCategories;

    public CommissionControlCluster(List<AttributeValueObject> attributeValueObjects)
        : base(ClusterId.CommissionControl, "Commission Control", attributeValueObjects)
    {
    }

    public CommissionControlCluster()
    {
    }

    // Commands that can receive responses
    private enum RespondableCommand
    {
        /// <summary>
        /// Matched by name against the "command_name" argument of the original request, so renaming
        /// this member stops its responses being recognised.
        /// </summary>
        CommissionNode
    }

    // All attribute IDs from the Matter 1.4 spec
    private enum AttributeId
    {
        /// <summary>
        /// The value of each member is taken as the wire attribute ID, so reordering or inserting
        /// members changes which incoming attribute maps to which case.
        /// </summary>
        SupportedDeviceCategories
    }

    // All event IDs from the Matter 1.4 spec
    private enum EventId
    {
        /// <summary>
        /// Cast from the incoming event ID, so member position must match the wire event ID.
        /// </summary>
        CommissioningRequestResult
    }

    /// <inheritdoc />
    [NodeSettingAttribute(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision => 1;

    /// <inheritdoc />
    [NodeSettingAttribute(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
    public override ClusterType ClusterType => ClusterType.Utility;

    /// <summary>
    /// Indicates the type of Matter device that is able to be commissioned.
    /// </summary>
    [NodeSettingAttribute(DisplayName = "Supported Device Categories", ReadOnly = true, Hidden = true)]
    public SupportedDeviceCategoryBitmap SupportedDeviceCategories
    {
        get => _SupportedDeviceCategories;
        set
        {
            _SupportedDeviceCategories = value;
            // The text setting has no setter of its own, so it must be notified here or its
            // displayed value goes stale when the bitmap changes.
            OnPropertyChanged(nameof(SupportedDeviceCategoriesText));
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Indicates the type of Matter device that is able to be commissioned.
    /// </summary>
    [NodeSettingAttribute(DisplayName = "Supported Device Categories", ReadOnly = true)]
    public string SupportedDeviceCategoriesText => EnumHelper.GetFlagsDescriptionsString(SupportedDeviceCategories);

    /// <summary>
    /// Triggers a request to open a commissioning window from a device making an explicit manual request.
    /// </summary>
    [NodeFunction(DisplayName = "Request Commissioning Approval")]
    public void RequestCommissioningApproval(ulong requestID, ushort vendorID, ushort productID, string label)
    {
        var payload = new RequestCommissioningApprovalCommand(requestID, vendorID, productID, label);
        SendDeviceCommand("RequestCommissioningApproval", payload);
    }

    /// <summary>
    /// Request to commmission, or re-enable commissioning and optionally advertising, on the node itself through DNS-SD.
    /// </summary>
    [NodeFunction(DisplayName = "Commission Node")]
    public void CommissionNode(ulong requestID, ushort responseTimeoutSeconds)
    {
        var payload = new CommissionNodeCommand(requestID, responseTimeoutSeconds);
        SendDeviceCommand("CommissionNode", payload);
    }

    protected override void SetAttributeCore(uint attributeId, object value)
    {
        switch ((AttributeId)attributeId)
        {
            case AttributeId.SupportedDeviceCategories:
                // Converted through UInt32 before the cast, so a value outside that range throws
                // rather than being truncated.
                SupportedDeviceCategories = (SupportedDeviceCategoryBitmap)Convert.ToUInt32(value);
                break;

            default:
                // Any attribute ID not listed above is rejected instead of being ignored.
                throw new MatterUnknownAttributeException(
                    $"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
        }
    }

    /// <inheritdoc />
    public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
    {
        var commandName = requestedCommand.GetArgument<string>("command_name");

        switch (commandName)
        {
            case nameof(RespondableCommand.CommissionNode):
                // The response is parsed only to check that it converts; the result is discarded
                // and no property is updated.
                _ = successMessage.Result
                    .To<ReverseOpenCommissioningWindowResponseCommand>();
                break;

            default:
                // Reached both for commands without a response handler and for a request with no
                // matching command name.
                throw new MatterUnknownClusterSuccessResultException(
                    "No success handler for response to device command " + commandName + ".");
        }
    }

    /// <inheritdoc />
    public override void HandleEvent(uint eventId, JToken data)
    {
        switch ((EventId)eventId)
        {
            case EventId.CommissioningRequestResult:
                // Parsing only checks the payload shape; the event data is not stored or
                // forwarded.
                _ = data.To<CommissioningRequestResultEvent>();
                break;

            default:
                throw new MatterUnknownClusterEventException(
                    $"Received unimplemented Matter event (event ID: {eventId}).");
        }
    }
}
