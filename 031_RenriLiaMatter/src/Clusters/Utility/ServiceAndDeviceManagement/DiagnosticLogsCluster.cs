using System;
using System.Collections.Generic;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.Commands.DiagnosticLogs.Request;
using RenriLia.Matter.Models.Commands.DiagnosticLogs.Response;
using RenriLia.Matter.Models.Enums.DiagnosticLogs;
using RenriLia.Matter.Models.MatterMessageModels;

namespace RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement;

/// <summary>
/// Driver representation of the Matter Diagnostic Logs cluster.
/// </summary>
[Serializable]
public class DiagnosticLogsCluster : ClusterBase
{
    public DiagnosticLogsCluster(List<AttributeValueObject> attributeValueObjects)
        : base(ClusterId.DiagnosticLogs, "Diagnostic Logs", attributeValueObjects)
    {
    }

    public DiagnosticLogsCluster()
    {
    }

    // Commands that can receive responses
    private enum RespondableCommand
    {
        /// <summary>
        /// Names the command whose response is handled; the success handler matches the
        /// "RetrieveLogsRequest" name that the send method passes as the request's "command_name".
        /// </summary>
        RetrieveLogs
    }

    /// <inheritdoc />
    [NodeSettingAttribute(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision => 1;

    /// <inheritdoc />
    [NodeSettingAttribute(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
    public override ClusterType ClusterType => ClusterType.Utility;

    //---- Commands
    /// <summary>
    /// Triggers the Node to package a collection of logs and transfer them using the designated protocol.
    /// </summary>
    [NodeFunction(DisplayName = "Retrieve Logs Request")]
    public void RetrieveLogsRequest(IntentEnum intent,
        TransferProtocolEnum requestedProtocol, string transferFileDesignator)
    {
        var payload = new RetrieveLogsRequestCommand(intent, requestedProtocol, transferFileDesignator);
        SendDeviceCommand("RetrieveLogsRequest", payload);
    }

    protected override void SetAttributeCore(uint attributeId, object value)
    {
        // This cluster maps no attributes, so every attribute ID is rejected.
        throw new MatterUnknownAttributeException(
            $"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
    }

    /// <inheritdoc />
    public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
    {
        var commandName = requestedCommand.GetArgument<string>("command_name");

        switch (commandName)
        {
            case nameof(RetrieveLogsRequest):
                // The response is converted and discarded; no log content is kept by this class.
                _ = successMessage.Result
                    .To<RetrieveLogsResponseCommand>();
                break;

            default:
                // Any command name other than the one listed lands here and raises an exception.
                throw new MatterUnknownClusterSuccessResultException(
                    "No success handler for response to device command " + commandName + ".");
        }
    }
}
