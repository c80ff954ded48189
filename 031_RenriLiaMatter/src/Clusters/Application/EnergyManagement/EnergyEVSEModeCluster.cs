/*
 * Specializes the shared mode-base cluster for the Energy EVSE Mode cluster by fixing its mode-tag
 * and status-code enum types, so attribute handling is inherited.
 */
using RenriLia.Matter.Models.Enums.EnergyEVSEMode;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Models.MatterMessageModels;
using BOSCommon.Node.Attributes;
using BOSCommon.Drivers.Matter;

namespace RenriLia.Matter.Clusters.Application.EnergyManagement;

[Serializable]
public class EnergyEVSEModeCluster : ModeBaseCluster<EnergyEVSEModeTag, Models.Enums.ModeBase.ModeBaseStatusCode>
{
    /// <summary>
    /// Passes the cluster id, display name and initial attribute values to the base constructor.
    /// </summary>
    public EnergyEVSEModeCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.EnergyEVSEMode, "Energy EVSE Mode", attributeValueObjects)
    {
    }

    public EnergyEVSEModeCluster()
    {
    }

    [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision { get; } = 2;
}
