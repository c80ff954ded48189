/*
 * Mirrors a Thread network directory cluster. SetAttributeCore maps raw attribute values by ID
 * onto three read-only properties, rebuilding the network list from a JSON array of
 * ThreadNetworkStruct objects. Three request methods wrap their argument in a command model and
 * send it under their own method name; the add and remove commands use a 10000 ms action timeout.
 * HandleSuccessResponse recognises only GetOperationalDataset, reads its result as
 * OperationalDatasetResponseCommand, and throws for any other command name.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.Commands.ThreadNetworkDirectory.Request;
using RenriLia.Matter.Models.Commands.ThreadNetworkDirectory.Response;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.ThreadNetworkDirectory;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Application.NetworkInfrastructure
{
  [Serializable]
  public class ThreadNetworkDirectoryCluster : ClusterBase
  {
    private enum AttributeId
    {
      PreferredExtendedPanID = 0,
      ThreadNetworks = 1,
      ThreadNetworkTableSize = 2,
    }

    /// <summary>
    /// Holds the single command name HandleSuccessResponse has a case for.
    /// </summary>
    private enum RespondableCommand
    {
      GetOperationalDataset,
    }

    #region Node Info

    [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision => 1;

    [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
    public override ClusterType ClusterType => ClusterType.Application;
    #endregion

    #region Matter Attributes

    private string preferredExtendedPanID = string.Empty;

    [NodeSetting(DisplayName = "Preferred Extended Pan ID", ReadOnly = true)]
    public string PreferredExtendedPanID
    {
      get
      {
        return preferredExtendedPanID;
      }
      set
      {
        preferredExtendedPanID = value;
        OnPropertyChanged(nameof(PreferredExtendedPanID));
      }
    }

    /// <summary>
    /// Starts as an empty list so readers see no networks, rather than null, before the first
    /// report.
    /// </summary>
    private List<ThreadNetworkStruct> threadNetworks = new();

    [NodeSetting(DisplayName = "Thread Networks", ReadOnly = true)]
    public List<ThreadNetworkStruct> ThreadNetworks
    {
      get
      {
        return threadNetworks;
      }
      set
      {
        threadNetworks = value;
        OnPropertyChanged(nameof(ThreadNetworks));
      }
    }

    private byte threadNetworkTableSize;

    [NodeSetting(DisplayName = "Thread Network Table Size", ReadOnly = true)]
    public byte ThreadNetworkTableSize
    {
      get
      {
        return threadNetworkTableSize;
      }
      set
      {
        threadNetworkTableSize = value;
        OnPropertyChanged(nameof(ThreadNetworkTableSize));
      }
    }
    #endregion

    #region Matter Commands

    #region Request Commands

    [NodeFunction(DisplayName = "Add Network")]
    public void AddNetwork(string operationalDataset)
    {
      AddNetworkCommand command = new(operationalDataset);
      // Add and remove pass a 10000 ms action timeout; GetOperationalDataset passes none.
      SendDeviceCommand(nameof(AddNetwork), command, actionTimeoutMs: 10000);
    }

    [NodeFunction(DisplayName = "Remove Network")]
    public void RemoveNetwork(string extendedPanID)
    {
      RemoveNetworkCommand command = new(extendedPanID);
      SendDeviceCommand(nameof(RemoveNetwork), command, actionTimeoutMs: 10000);
    }

    [NodeFunction(DisplayName = "Get Operational Dataset")]
    public void GetOperationalDataset(string extendedPanID)
    {
      GetOperationalDatasetCommand command = new(extendedPanID);
      SendDeviceCommand(nameof(GetOperationalDataset), command);
    }
    #endregion
    #endregion

    #region Constructors
    public ThreadNetworkDirectoryCluster(List<AttributeValueObject> attributeValueObjects)
        : base(ClusterId.ThreadNetworkDirectory, "Thread Border Router", attributeValueObjects)
    {
    }

    public ThreadNetworkDirectoryCluster()
        : base()
    {

    }
    #endregion

    protected override void SetAttributeCore(uint attributeId, object value)
    {
      // The cast keeps any uint, so an unmatched ID such as 3 still reaches the default branch and
      // throws.
      AttributeId id = (AttributeId)attributeId;

      switch (id)
      {
        case AttributeId.PreferredExtendedPanID:
          PreferredExtendedPanID = Convert.ToString(value);
          break;

        case AttributeId.ThreadNetworks:
          // The list is replaced on every report, not merged, so networks missing from the new
          // array disappear.
          ThreadNetworks = new List<ThreadNetworkStruct>();
          // A null value is read as an empty array, which leaves the list empty; a value that is
          // not a JArray throws InvalidCastException.
          foreach (JToken jThreadNetworkStruct in (JArray)(value ?? new JArray()))
          {
            // Each element must be a JSON object; otherwise the cast throws and the list keeps
            // only the entries added before it.
            ThreadNetworkStruct threadNetworkStruct = new((JObject)jThreadNetworkStruct);
            ThreadNetworks.Add(threadNetworkStruct);
          }
          break;

        case AttributeId.ThreadNetworkTableSize:
          // Convert.ToByte turns null into 0 and throws OverflowException above 255, for example
          // for 300.
          ThreadNetworkTableSize = Convert.ToByte(value);
          break;

        default:
          throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
      }
    }

    public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
    {
      string commandName = requestedCommand.GetArgument<string>("command_name");
      switch (commandName)
      {
        case nameof(GetOperationalDataset):
          // Matched by nameof, so the string compared is the same one GetOperationalDataset passes
          // to SendDeviceCommand; replies to AddNetwork and RemoveNetwork fall to default.
          successMessage.Result.To<OperationalDatasetResponseCommand>();
          break;

        default:
          throw new MatterUnknownClusterSuccessResultException($"No success handler for response to device command {commandName}.");
      }
    }
  }
}
