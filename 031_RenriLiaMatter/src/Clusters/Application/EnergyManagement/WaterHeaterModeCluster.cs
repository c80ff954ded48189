/*
 * Specializes the shared mode-base cluster for Water Heater Mode by fixing its mode-tag and
 * status-code types, so attribute handling comes from the base class.
 */
using RenriLia.Matter.Models.Enums.WaterHeaterMode;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Models.MatterMessageModels;
using BOSCommon.Node.Attributes;
using BOSCommon.Drivers.Matter;

namespace RenriLia.Matter.Clusters.Application.EnergyManagement;

[Serializable]
public class WaterHeaterModeCluster : ModeBaseCluster<WaterHeaterModeTag, Models.Enums.ModeBase.ModeBaseStatusCode>
{
    /// <summary>
    /// Passes the cluster id, display name and initial attribute values to the base constructor.
    /// </summary>
    public WaterHeaterModeCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.WaterHeaterMode, "Water Heater Mode", attributeValueObjects)
    {
    }

    public WaterHeaterModeCluster()
    {
    }

    [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision { get; } = 1;
}
