/*
 * Models the Device Energy Management Mode cluster by reusing the generic mode-base cluster, typed
 * with this cluster's mode tags and the shared mode-base status codes.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Enums.DeviceEnergyManagementMode;
using RenriLia.Matter.Models.Enums.ModeBase;

using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Application.EnergyManagement
{
  [Serializable]
  public class DeviceEnergyManagementModeCluster :
    ModeBaseCluster<DeviceEnergyManagementModeTag, ModeBaseStatusCode>
  {
    /// <summary>
    /// Passes the cluster id and display name to the base class together with the given attribute
    /// values.
    /// </summary>
    public DeviceEnergyManagementModeCluster(List<AttributeValueObject> attributeValueObjects)
      : base(ClusterId.DeviceEnergyManagementMode, "Device Energy Management Mode", attributeValueObjects)
    { }

    /// <summary>
    /// Runs the base class's parameterless constructor, so the cluster id and name are not set
    /// here.
    /// </summary>
    public DeviceEnergyManagementModeCluster() { }

    [NodeSetting(
      DisplayName = "BOS Supported Cluster Revision",
      Category = "Info",
      ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision
    {
      // The supported revision is fixed at 2 and shown read-only.
      get { return 2; }
    }
  }
}
