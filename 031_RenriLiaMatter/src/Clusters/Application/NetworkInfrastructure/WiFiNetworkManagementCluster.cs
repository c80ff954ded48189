/*
 * Mirrors a Wi-Fi network management cluster with two read-only attributes, SSID and a passphrase
 * surrogate. SetAttributeCore fills each one, and its setter announces the change through
 * OnPropertyChanged. One node function sends a payload-free NetworkPassphraseRequest.
 * HandleSuccessResponse finds the matching reply by comparing the stored command_name with that
 * method's name and reads it as a NetworkPassphraseResponseCommand.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Commands.WiFiNetworkManagement;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Application.NetworkInfrastructure
{
  [Serializable]
  public class WiFiNetworkManagementCluster : ClusterBase
  {
    /// <summary>
    /// Attribute IDs as SetAttributeCore receives them: 0 is the SSID and 1 the passphrase
    /// surrogate.
    /// </summary>
    private enum AttributeId
    {
      SSID = 0,
      PassphraseSurrogate = 1,
    }

    private enum RespondableCommand
    {
      NetworkPassphraseRequest,
    }

    #region Node Info

    [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision => 1;

    [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
    public override ClusterType ClusterType => ClusterType.Application;
    #endregion

    #region Matter Attributes

    /// <summary>
    /// Starts empty so the SSID reads as an empty string before any report.
    /// </summary>
    private string sSID = string.Empty;

    [NodeSetting(DisplayName = "SSID", ReadOnly = true)]
    public string SSID
    {
      get
      {
        return sSID;
      }
      set
      {
        sSID = value;
        OnPropertyChanged(nameof(SSID));
      }
    }

    /// <summary>
    /// Nullable; it holds null until a report sets it, and afterwards whatever
    /// TypeHelper.ConvertToUnsignedLong returns.
    /// </summary>
    private ulong? passphraseSurrogate;

    [NodeSetting(DisplayName = "Passphrase Surrogate", ReadOnly = true)]
    public ulong? PassphraseSurrogate
    {
      get
      {
        return passphraseSurrogate;
      }
      set
      {
        passphraseSurrogate = value;
        OnPropertyChanged(nameof(PassphraseSurrogate));
      }
    }
    #endregion

    #region Matter Commands

    #region Request Commands

    [NodeFunction(DisplayName = "Network Passphrase Request")]
    public void NetworkPassphraseRequest()
    {
      // Sends no payload model; the nameof string sent here is the one HandleSuccessResponse's
      // case compares with.
      SendDeviceCommand(nameof(NetworkPassphraseRequest));
    }
    #endregion
    #endregion

    #region Constructors
    public WiFiNetworkManagementCluster(List<AttributeValueObject> attributeValueObjects)
        : base(ClusterId.WiFiNetworkManagement, "WiFi Network Management", attributeValueObjects)
    {
    }

    public WiFiNetworkManagementCluster()
        : base()
    {
    }
    #endregion

    protected override void SetAttributeCore(uint attributeId, object value)
    {
      // IDs above 1 have no case and throw MatterUnknownAttributeException.
      switch ((AttributeId)attributeId)
      {
        case AttributeId.SSID:
          // Convert.ToString returns an empty string for a null value, so a null report leaves
          // SSID as an empty string.
          SSID = Convert.ToString(value);
          break;

        case AttributeId.PassphraseSurrogate:
          PassphraseSurrogate = TypeHelper.ConvertToUnsignedLong(value);
          break;

        default:
          throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
      }
    }

    public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
    {
      string commandName = requestedCommand.GetArgument<string>("command_name");
      // Any command name other than NetworkPassphraseRequest has no handler and throws.
      switch (commandName)
      {
        case nameof(NetworkPassphraseRequest):
          successMessage.Result.To<NetworkPassphraseResponseCommand>();
          break;

        default:
          throw new MatterUnknownClusterSuccessResultException($"No success handler for response to device command {commandName}.");
      }
    }
  }
}
