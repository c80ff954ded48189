/*
 * Mirrors a Thread border router management cluster. SetAttributeCore fills six read-only
 * attributes from raw values keyed by attribute ID, and each property setter raises
 * OnPropertyChanged. The device's FeatureMap is read as a Features flag set, which drives both the
 * displayed feature list and whether the pending-dataset command is offered. Four request methods
 * send commands under their own method name. HandleSuccessResponse matches the two dataset getters
 * by that same name and reads their result as a DatasetResponseCommand, throwing for any other
 * command.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.Commands.ThreadBorderRouterManagement.Request;
using RenriLia.Matter.Models.Commands.ThreadBorderRouterManagement.Response;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Application.NetworkInfrastructure
{
  [Serializable]
  public class ThreadBorderRouterManagementCluster : ClusterBase
  {
    /// <summary>
    /// Values are the attribute IDs SetAttributeCore receives; for example, ID 3 selects
    /// InterfaceEnabled.
    /// </summary>
    private enum AttributeId
    {
      BorderRouterName = 0,
      BorderAgentID = 1,
      ThreadVersion = 2,
      InterfaceEnabled = 3,
      ActiveDatasetTimestamp = 4,
      PendingDatasetTimestamp = 5
    }

    /// <summary>
    /// Each flag is a bit of FeatureMap; PC is bit 0 (value 1).
    /// </summary>
    [Flags]
    private enum Features
    {
      [Description("PAN Change")]
      PC = 1
    }

    private enum RespondableCommand
    {
      GetActiveDatasetRequest,
      GetPendingDatasetRequest
    }

    #region Matter Features
    /// <summary>
    /// Reinterprets the raw FeatureMap as flags: a FeatureMap of 1 gives PC and 0 gives none.
    /// Undefined bits are kept but match no named flag.
    /// </summary>
    private Features SupportedFeatures => (Features)FeatureMap;
    #endregion

    #region Node Info

    [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision => 1;

    [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
    public string FeaturesString => Helpers.EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

    [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
    public override ClusterType ClusterType => ClusterType.Application;
    #endregion


    #region Matter Cluster Specific

    /// <summary>
    /// True only when FeatureMap has bit 0 set; SetPendingDatasetRequest names this property as its
    /// filter and requires the value true.
    /// </summary>
    [NodeSetting(Hidden = true)]
    public bool SupportsPanChange => SupportedFeatures.HasFlag(Features.PC);

    #endregion

    #region Matter Attributes

    /// <summary>
    /// Starts empty so reads before the first attribute report return an empty string, not null.
    /// </summary>
    private string borderRouterName = string.Empty;

    [NodeSetting(DisplayName = "Border Router Name", ReadOnly = true)]
    public string BorderRouterName
    {
      get
      {
        return borderRouterName;
      }
      set
      {
        borderRouterName = value;
        OnPropertyChanged(nameof(BorderRouterName));
      }
    }

    private string borderAgentID = string.Empty;

    [NodeSetting(DisplayName = "Border Agent ID", ReadOnly = true)]
    public string BorderAgentID
    {
      get
      {
        return borderAgentID;
      }
      set
      {
        borderAgentID = value;
        OnPropertyChanged(nameof(BorderAgentID));
      }
    }

    private ushort threadVersion;

    [NodeSetting(DisplayName = "Thread Version", ReadOnly = true)]
    public ushort ThreadVersion
    {
      get
      {
        return threadVersion;
      }
      set
      {
        threadVersion = value;
        OnPropertyChanged(nameof(ThreadVersion));
      }
    }

    private bool interfaceEnabled;

    [NodeSetting(DisplayName = "Interface Enabled", ReadOnly = true)]
    public bool InterfaceEnabled
    {
      get
      {
        return interfaceEnabled;
      }
      set
      {
        interfaceEnabled = value;
        OnPropertyChanged(nameof(InterfaceEnabled));
      }
    }

    /// <summary>
    /// Nullable because SetAttributeCore stores null here when the device reports a null timestamp.
    /// </summary>
    private ulong? activeDatasetTimestamp;

    [NodeSetting(DisplayName = "Active Dataset Timestamp", ReadOnly = true)]
    public ulong? ActiveDatasetTimestamp
    {
      get
      {
        return activeDatasetTimestamp;
      }
      set
      {
        activeDatasetTimestamp = value;
        OnPropertyChanged(nameof(ActiveDatasetTimestamp));
      }
    }

    private ulong? pendingDatasetTimestamp;
    [NodeSetting(DisplayName = "Pending Dataset Timestamp", ReadOnly = true)]
    public ulong? PendingDatasetTimestamp
    {
      get
      {
        return pendingDatasetTimestamp;
      }
      set
      {
        pendingDatasetTimestamp = value;
        OnPropertyChanged(nameof(PendingDatasetTimestamp));
      }
    }
    #endregion

    #region Matter Commands

    #region Request Commands

    [NodeFunction(DisplayName = "Get Active Dataset Request")]
    public void GetActiveDatasetRequest()
    {
      // Sends the command with no payload model; HandleSuccessResponse keys on this same nameof
      // string.
      SendDeviceCommand(nameof(GetActiveDatasetRequest));
    }

    [NodeFunction(DisplayName = "Get Pending Dataset Request")]
    public void GetPendingDatasetRequest()
    {
      SendDeviceCommand(nameof(GetPendingDatasetRequest));
    }

    /// <summary>
    /// Carries no NodeFunction attribute, unlike the other request methods here; the breadcrumb is
    /// passed through in the command model.
    /// </summary>
    public void SetActiveDatasetRequest(string activeDataset, ulong breadcrumb)
    {
      SetActiveDatasetRequestCommand command = new(activeDataset, breadcrumb);
      SendDeviceCommand(nameof(SetActiveDatasetRequest), command);
    }

    [NodeFunction(DisplayName = "Set Pending Dataset Request", FilterPropertyName = nameof(SupportsPanChange), FilterPropertyValue = true)]
    public void SetPendingDatasetRequest(string pendingDataset)
    {
      SetPendingDatasetRequestCommand command = new(pendingDataset);
      // Passes a 10000 ms action timeout, which the two get-dataset requests do not.
      SendDeviceCommand(nameof(SetPendingDatasetRequest), command, actionTimeoutMs: 10000);
    }

    #endregion
    #endregion

    #region Constructors
    public ThreadBorderRouterManagementCluster(List<AttributeValueObject> attributeValueObjects)
        : base(ClusterId.ThreadBorderRouterManagement, "Thread Border Router", attributeValueObjects)
    {
    }

    public ThreadBorderRouterManagementCluster()
        : base()
    {

    }
    #endregion

    protected override void SetAttributeCore(uint attributeId, object value)
    {
      // The uint is cast straight to AttributeId, so an ID with no case (e.g. 6) falls to default
      // and throws.
      switch ((AttributeId)attributeId)
      {
        case AttributeId.BorderRouterName:
          BorderRouterName = Convert.ToString(value);
          break;

        case AttributeId.BorderAgentID:
          BorderAgentID = Convert.ToString(value);
          break;

        case AttributeId.ThreadVersion:
          // Convert.ToUInt16 turns a null value into 0 and throws OverflowException outside
          // 0–65535, for example for 70000.
          ThreadVersion = Convert.ToUInt16(value);
          break;

        case AttributeId.InterfaceEnabled:
          // Convert.ToBoolean maps null to false and parses strings such as "true"; text that is
          // not a boolean throws FormatException.
          InterfaceEnabled = Convert.ToBoolean(value);
          break;

        case AttributeId.ActiveDatasetTimestamp:
          // Null stays null instead of becoming 0, as Convert.ToUInt64 would make it, so "no
          // dataset timestamp" stays distinct from a timestamp of zero.
          ActiveDatasetTimestamp = value == null ? null : Convert.ToUInt64(value);
          break;

        case AttributeId.PendingDatasetTimestamp:
          PendingDatasetTimestamp = value == null ? null : Convert.ToUInt64(value);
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
        // Both dataset getters read their result as the same DatasetResponseCommand; the set
        // commands have no case and throw here.
        case nameof(GetActiveDatasetRequest):
          successMessage.Result.To<DatasetResponseCommand>();
          break;

        case nameof(GetPendingDatasetRequest):
          successMessage.Result.To<DatasetResponseCommand>();
          break;

        default:
          throw new MatterUnknownClusterSuccessResultException($"No success handler for response to device command {commandName}.");
      }
    }
  }
}
