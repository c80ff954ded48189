using BOSCommon.Drivers.Matter;
using BOSCommon.Log.Common;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Application.General;
using RenriLia.Matter.Models.Commands.OperationalState.Response;
using RenriLia.Matter.Models.Enums.RVCOperationalState;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.OperationalState;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#if !AUTHORING
#endif

namespace RenriLia.Matter.Clusters.Application.Robots;

/// <summary>
/// Represents an RVC (Robotic Vacuum Cleaner) Operational State cluster.
/// </summary>
[Serializable]
public class RVCOperationalStateCluster
    : OperationalStateCluster<OperationalStateEnum, ErrorStateEnum>
{
    /// <summary>
    /// Specific commands for RVC Operational State Cluster
    /// </summary>
    private enum CommandId
    {
        GoHome = 0x80,
    }

    /// <param name="attributeValueObjects">The attribute values to initialize with.</param>
    public RVCOperationalStateCluster(List<AttributeValueObject> attributeValueObjects)
        : base(ClusterId.RvcOperationalState, "RVC Operational State", attributeValueObjects)
    {
    }

    public RVCOperationalStateCluster() { }

    // --- Properties---

    [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision => 0x0003;

    [NodeSetting(Hidden = true)]
    public bool AcceptsGoHome => HasCommand((uint)CommandId.GoHome);

    [NodeFunction(DisplayName = "Go Home", FilterPropertyName = nameof(AcceptsGoHome), FilterPropertyValue = true)]
    public void GoHome()
    {
        SendDeviceCommand(nameof(GoHome));
    }

    public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
    {
        var commandName = requestedCommand.GetArgument<string>(CommandMessage.COMMAND_NAME_STR);
        if (commandName != nameof(GoHome))
        {
            base.HandleSuccessResponse(successMessage, requestedCommand);
            return;
        }

        var response = successMessage.Result.To<OperationalCommandResponseCommand>();
        if (response != null)
        {
            ErrorStateStruct errorState = response.CommandResponseState;
            errorState.ResolveErrorState(typeof(ErrorStateEnum));
            
            if (errorState.ErrorStateID != 0)
            {
                MatterServer.LogDeviceMessage(MessageType.Error, "Matter Driver", $"Device rejected GoHome (Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}, Error: {errorState.ErrorState}).");
            }
        }
    }
}
