using System.ComponentModel;
using BOSCommon.Drivers.Matter;
using BOSCommon.Log.Common;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Models.Enums.RVCRunMode;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Exceptions;

#if AUTHORING
#else
#endif

namespace RenriLia.Matter.Clusters.Application.Robots;

/// <summary>
/// RVC Run Mode cluster implementation (0x0054)
/// </summary>
[Serializable]
public class RVCRunModeCluster : ModeBaseCluster<RVCRunModeTag, RVCRunModeStatusCode>
{
    [Flags]
    private enum Features
    {
        [Description("Direct Mode Change")]
        DIRECTMODECH = 1 << 20
    }

    public RVCRunModeCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.RvcRunMode, "RVC Run Mode", attributeValueObjects)
    {
    }

    public RVCRunModeCluster() { }

    // --- Properties---

    [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision => 0x0004;

    [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
    public override string FeaturesString
    {
        get
        {
            return RenriLia.Matter.Helpers.EnumHelper.GetFlagsDescriptionsString<Features>((Features)FeatureMap);
        }
    }
}
