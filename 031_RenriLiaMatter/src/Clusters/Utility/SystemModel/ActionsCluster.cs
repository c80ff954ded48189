/*
 * Mirrors a Matter Actions cluster for one endpoint. It keeps the action list, endpoint lists and
 * setup URL as read-only node settings, sends each action command to the device, and logs the
 * cluster's two events. Incoming attribute values go through SetAttributeCore. It rebuilds the
 * matching field through its property setter, so each replacement raises a property change. Each
 * command method builds a typed command object from its arguments and passes it to
 * SendDeviceCommand along with the command's name. Event payloads are decoded from JSON and
 * written to the server's device log, and unknown event or attribute IDs throw.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Log.Common;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.Commands.Actions;
using RenriLia.Matter.Models.Events.Actions;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.Actions;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Utility.SystemModel;

[Serializable]
public class ActionsCluster : ClusterBase
{
  /// <summary>
  /// Attribute IDs within this cluster. SetAttributeCore casts the raw ID to this enum, so any
  /// number not listed here reaches its default branch and throws.
  /// </summary>
  private enum AttributeId
  {
    ActionList = 0x00,
    EndpointLists = 0x01,
    SetupURL = 0x02,
  }

  /// <summary>
  /// Event IDs within this cluster. HandleEvent casts the raw ID to this enum, and unlisted numbers
  /// throw there.
  /// </summary>
  private enum EventId
  {
    StateChanged = 0x00,
    ActionFailed = 0x01,
  }

  /// <summary>
  /// The backing fields start empty rather than null, so the getters return usable values before
  /// the first attribute report arrives.
  /// </summary>
  private List<ActionStruct> _actionList = [];
  private List<EndpointListStruct> _endpointLists = [];
  private String _setupURL = String.Empty;

  public ActionsCluster(List<AttributeValueObject> attributeValueObjects)
    : base(ClusterId.Actions, "Actions", attributeValueObjects)
  { }

  /// <summary>
  /// Leaves the backing fields at their empty defaults and calls the base class with no arguments.
  /// </summary>
  public ActionsCluster()
  { }

  #region Attributes

  [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
  public override ushort BOSSupportedClusterRevision => 0x01;

  [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
  public override ClusterType ClusterType => ClusterType.Utility;

  [NodeSetting(DisplayName = "Action List", ReadOnly = true)]
  public List<ActionStruct> ActionList
  {
    get => _actionList;
    // A change is raised only when the list reference is replaced, not when items are added. In
    // SetAttributeCore the notification therefore fires while the new list is still empty.
    set
    {
      _actionList = value;
      OnPropertyChanged(nameof(ActionList));
    }
  }

  [NodeSetting(DisplayName = "Endpoint Lists", ReadOnly = true)]
  public List<EndpointListStruct> EndpointLists
  {
    get => _endpointLists;
    set
    {
      _endpointLists = value;
      OnPropertyChanged(nameof(EndpointLists));
    }
  }

  [NodeSetting(DisplayName = "Setup URL", ReadOnly = true)]
  public String SetupURL
  {
    get => _setupURL;
    set
    {
      _setupURL = value;
      OnPropertyChanged(nameof(SetupURL));
    }
  }

  #endregion

  #region Commands

  [NodeFunction(DisplayName = "Instant Action")]
  public void InstantAction(ushort actionID, uint invokeID)
  {
    InstantActionCommand command = new(actionID, invokeID);
    // The string names the command for SendDeviceCommand. Each method in this region pairs its
    // command object with a name matching its own method name.
    SendDeviceCommand("InstantAction", command);
  }

  [NodeFunction(DisplayName = "Instant Action With Transition")]
  public void InstantActionWithTransition(ushort actionID, uint invokeID, double transitionTimeSeconds)
  {
    // Seconds are scaled to tenths and rounded half to even by Math.Round, so 2.34 s gives 23.4
    // and then 23, and 0.25 s gives 2.5 and then 2.
    InstantActionWithTransitionCommand command = new(actionID, invokeID, (ushort)Math.Round(transitionTimeSeconds * 10));
    SendDeviceCommand("InstantActionWithTransition", command);
  }

  [NodeFunction(DisplayName = "Start Action")]
  public void StartAction(ushort actionID, uint invokeID)
  {
    StartActionCommand command = new(actionID, invokeID);
    SendDeviceCommand("StartAction", command);
  }

  [NodeFunction(DisplayName = "Start Action With Duration")]
  public void StartActionWithDuration(ushort actionID, uint invokeID, uint durationSeconds)
  {
    // Unlike the transition time above, the duration is passed through in seconds without scaling.
    StartActionWithDurationCommand command = new(actionID, invokeID, durationSeconds);
    SendDeviceCommand("StartActionWithDuration", command);
  }

  [NodeFunction(DisplayName = "Stop Action")]
  public void StopAction(ushort actionID, uint invokeID)
  {
    StopActionCommand command = new(actionID, invokeID);
    SendDeviceCommand("StopAction", command);
  }

  [NodeFunction(DisplayName = "Pause Action")]
  public void PauseAction(ushort actionID, uint invokeID)
  {
    PauseActionCommand command = new(actionID, invokeID);
    SendDeviceCommand("PauseAction", command);
  }

  [NodeFunction(DisplayName = "Pause Action With Duration")]
  public void PauseActionWithDuration(ushort actionID, uint invokeID, uint durationSeconds)
  {
    PauseActionWithDurationCommand command = new(actionID, invokeID, durationSeconds);
    SendDeviceCommand("PauseActionWithDuration", command);
  }

  [NodeFunction(DisplayName = "Resume Action")]
  public void ResumeAction(ushort actionID, uint invokeID)
  {
    ResumeActionCommand command = new(actionID, invokeID);
    SendDeviceCommand("ResumeAction", command);
  }

  [NodeFunction(DisplayName = "Enable Action")]
  public void EnableAction(ushort actionID, uint invokeID)
  {
    EnableActionCommand command = new(actionID, invokeID);
    SendDeviceCommand("EnableAction", command);
  }

  [NodeFunction(DisplayName = "Enable Action With Duration")]
  public void EnableActionWithDuration(ushort actionID, uint invokeID, uint durationSeconds)
  {
    EnableActionWithDurationCommand command = new(actionID, invokeID, durationSeconds);
    SendDeviceCommand("EnableActionWithDuration", command);
  }

  [NodeFunction(DisplayName = "Disable Action")]
  public void DisableAction(ushort actionID, uint invokeID)
  {
    DisableActionCommand command = new(actionID, invokeID);
    SendDeviceCommand("DisableAction", command);
  }

  [NodeFunction(DisplayName = "Disable Action With Duration")]
  public void DisableActionWithDuration(ushort actionID, uint invokeID, uint durationSeconds)
  {
    DisableActionWithDurationCommand command = new(actionID, invokeID, durationSeconds);
    SendDeviceCommand("DisableActionWithDuration", command);
  }


  #endregion

  #region Events

  /// <summary>
  /// Events only produce log entries and change no cluster state. Each entry includes the node and
  /// endpoint IDs so the device can be identified.
  /// </summary>
  public override void HandleEvent(UInt32 eventId, JToken data)
  {
    switch ((EventId)eventId)
    {
      case EventId.StateChanged:
        // If the payload cannot be mapped to the event model, To yields null and the event is
        // skipped without a log entry.
        StateChangedEvent? stateChangedArgs = data.To<StateChangedEvent>();
        if (stateChangedArgs is not null)
        {
          MatterServer.LogDeviceMessage(MessageType.Information, "Matter Driver", $"Action {stateChangedArgs.ActionID} changed to {stateChangedArgs.NewState} (Invoke: {stateChangedArgs.InvokeID}, Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
          return;
        }
        // Reached only when the payload could not be decoded, so the method ends silently.
        break;
      case EventId.ActionFailed:
        ActionFailedEvent? actionFailedArgs = data.To<ActionFailedEvent>();
        if (actionFailedArgs is not null)
        {
          MatterServer.LogDeviceMessage(MessageType.Warning, "Matter Driver", $"Action {actionFailedArgs.ActionID} failed in state {actionFailedArgs.NewState} (Error: {actionFailedArgs.Error}, Invoke: {actionFailedArgs.InvokeID}, Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
          return;
        }
        break;
      default:
        // Event IDs outside the enum are reported as an exception rather than ignored.
        throw new MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");
    }
  }

  #endregion

  protected override void SetAttributeCore(UInt32 attributeId, Object? value)
  {
    AttributeId attribute = (AttributeId)attributeId;
    switch (attribute)
    {
      case AttributeId.ActionList:
        // Assigning a fresh list drops every previous entry, so each report fully replaces the
        // stored value.
        ActionList = [];
        // A null value is treated as an empty array, leaving the list empty. An element that is
        // not a JSON object makes the cast throw.
        foreach (JToken element in (JArray?)value ?? [])
        {
          ActionStruct item = new((JObject)element);
          ActionList.Add(item);
        }
        break;
      case AttributeId.EndpointLists:
        EndpointLists = [];
        foreach (JToken element in (JArray?)value ?? [])
        {
          EndpointListStruct item = new((JObject)element);
          EndpointLists.Add(item);
        }
        break;
      case AttributeId.SetupURL:
        // A null value becomes an empty string, so SetupURL is never null.
        SetupURL = (String?)value ?? String.Empty;
        break;
      default:
        throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
    }
  }
}
