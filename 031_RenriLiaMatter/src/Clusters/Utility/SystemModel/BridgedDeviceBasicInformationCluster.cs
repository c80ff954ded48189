/*
 * Extends the basic information cluster for a device reached through a bridge. It adds a named
 * feature flag, a KeepActive command and handling for the ActiveChanged event. Attribute handling
 * is left to the base class. HandleEvent consumes only ActiveChanged and passes every other event
 * ID to the base handler.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement;
using RenriLia.Matter.Common;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Commands.BridgeDeviceBasicInformation;
using RenriLia.Matter.Models.Events.BridgedDeviceBasicInformation;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Utility.SystemModel;

[Serializable]
public class BridgedDeviceBasicInformationCluster : BasicInformationCluster
{
  /// <summary>
  /// FeaturesString reads these flags from FeatureMap; bits with no member here are not named
  /// there.
  /// </summary>
  [Flags]
  public enum Features
  {
    [Description("Bridged ICD Support")]
    BIS = 0x00100000
  }

  private enum EventId
  {
    ActiveChanged = 0x00000080,
  }

  public BridgedDeviceBasicInformationCluster(List<AttributeValueObject> attributeValueObjects)
    : base(ClusterId.BridgedDeviceBasicInformation, "Bridged Device Basic Information", attributeValueObjects)
  { }

  public BridgedDeviceBasicInformationCluster()
  { }

  #region Attributes

  [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
  public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

  [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
  public override ushort BOSSupportedClusterRevision => 0x05;

  [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
  public override ClusterType ClusterType => ClusterType.Utility;

  /// <summary>
  /// A plain cast of FeatureMap, so every bit is kept even if this enum does not name it.
  /// </summary>
  private Features SupportedFeatures => (Features)FeatureMap;

  #endregion

  #region Commands

  [NodeFunction(DisplayName = "Keep Active")]
  public void KeepActive(uint stayActiveDuration, uint timeoutMs)
  {
    // Both arguments go into the command unchanged before it is sent under the name "KeepActive".
    KeepActiveCommand activeCommand = new(stayActiveDuration, timeoutMs);
    SendDeviceCommand("KeepActive", activeCommand);
  }

  #endregion

  #region Events

  public override void HandleEvent(UInt32 eventId, JToken data)
  {
    switch ((EventId)eventId)
    {
      case EventId.ActiveChanged:
        // The payload is decoded and discarded, and returning here keeps the base class from
        // seeing this event.
        _ = data.To<ActiveChangedEvent>();
        return;
    }

    // The switch has no default, so every ID other than ActiveChanged reaches the base handler.
    base.HandleEvent(eventId, data);
  }

  #endregion
}
