using System.ComponentModel;
using BOSCommon.Drivers.Matter;
using BOSCommon.Log.Common;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Models.Enums.RVCCleanMode;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Exceptions;

#if AUTHORING
#else
#endif

namespace RenriLia.Matter.Clusters.Application.Robots;

/// <summary>
/// RVC Clean Mode cluster implementation (0x0055)
/// </summary>
[Serializable]
public class RVCCleanModeCluster : ModeBaseCluster<RVCCleanModeTag, RVCCleanModeStatusCode>
{
    [Flags]
    private enum Features
    {
        [Description("Direct Mode Change")]
        DIRECTMODECH = 1 << 20
    }

    public RVCCleanModeCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.RvcCleanMode, "RVC Clean Mode", attributeValueObjects)
    {
    }

    public RVCCleanModeCluster() { }

    // --- Properties---

    [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision => 0x0005;

    [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
    public override string FeaturesString
    {
        get
        {
            return RenriLia.Matter.Helpers.EnumHelper.GetFlagsDescriptionsString<Features>((Features)FeatureMap);
        }
    }
}
