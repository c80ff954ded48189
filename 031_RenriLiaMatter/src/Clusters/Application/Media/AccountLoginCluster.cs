/*
 * Exposes an account login cluster to the node layer: each of the three node functions builds a
 * request model and hands it to SendDeviceCommand under a command name. HandleSuccessResponse and
 * HandleEvent are the overrides through which replies and events come back. Replies are matched by
 * comparing the request's stored command_name with a method's nameof string, so only GetSetupPIN
 * has a success handler. Other command names, every attribute write and unknown event IDs all end
 * in a Matter exception.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.Commands.AccountLogin.Request;
using RenriLia.Matter.Models.Commands.AccountLogin.Response;
using RenriLia.Matter.Models.Events.AccountLogin;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Application.Media
{
  [Serializable]
  public class AccountLoginCluster : ClusterBase
  {
    /// <summary>
    /// Lists the one command name that HandleSuccessResponse has a case for.
    /// </summary>
    private enum RespondableCommand
    {
      GetSetupPIN,
    }
    /// <summary>
    /// The event IDs HandleEvent matches on.
    /// </summary>
    private enum EventId
    {
      /// <summary>
      /// HandleEvent casts this to uint to match an incoming event ID of 0.
      /// </summary>
      LoggedOut = 0,
    }
    #region Node Info

    [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision => 2;

    [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
    public override ClusterType ClusterType => ClusterType.Application;
    #endregion


    #region Matter Commands
    #region Request Command Methods

    [NodeFunction(DisplayName = "Get Setup PIN")]
    public void GetSetupPIN(string tempAccountIdentifier)
    {
      GetSetupPINCommand cmd = new(tempAccountIdentifier);
      // nameof yields "GetSetupPIN", the same string HandleSuccessResponse's case compares
      // against, so renaming the method keeps both sides in step.
      SendDeviceCommand(nameof(GetSetupPIN), cmd);
    }

    [NodeFunction(DisplayName = "Login")]
    public void Login(string tempAccountIdentifier, string setupPIN, ulong node)
    {
      LoginCommand cmd = new(tempAccountIdentifier, setupPIN, node);
      // Sent under a literal name; HandleSuccessResponse has no case for "Login", so a success
      // reply for it reaches the default branch and throws.
      SendDeviceCommand("Login", cmd);
    }

    [NodeFunction(DisplayName = "Logout")]
    public void Logout(ulong node)
    {
      LogoutCommand cmd = new(node);
      SendDeviceCommand("Logout", cmd);
    }
    #endregion
    #endregion

    #region Matter Events
    public override void HandleEvent(uint eventId, JToken data)
    {
      // Only event ID 0 (LoggedOut) is recognised; any other ID throws
      // MatterUnknownClusterEventException.
      switch (eventId)
      {
        case (uint)EventId.LoggedOut:
          data.To<LoggedOutEvent>();
          break;

        default:
          throw new MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");
      }
    }
    #endregion

    #region Constructors
    public AccountLoginCluster(List<AttributeValueObject> attributeValueObjects)
        : base(ClusterId.AccountLogin, "Account Login", attributeValueObjects)
    {
    }

    public AccountLoginCluster()
        : base()
    {
    }
    #endregion

    protected override void SetAttributeCore(uint attributeId, object value)
    {
      // The cluster models no attributes, so every attribute ID is rejected.
      throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
    }

    public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
    {
      string commandName = requestedCommand.GetArgument<string>("command_name");
      switch (commandName)
      {
        case nameof(GetSetupPIN):
          successMessage.Result.To<GetSetupPINResponseCommand>();
          break;

        default:
          throw new MatterUnknownClusterSuccessResultException($"No success handler for response to device command {commandName}.");
      }
    }
  }
}
