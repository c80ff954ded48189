/*
 * Reuses the general OperationalStateCluster with the shared OperationalStateEnum and
 * ErrorStateEnum types, supplying only the oven-cavity cluster ID, display name and supported
 * revision; all state and error handling lives in that base class.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Application.General;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.Enums.OperationalState;
using RenriLia.Matter.Models.MatterMessageModels;

namespace RenriLia.Matter.Clusters.Application.HomeAppliances
{
    [Serializable]
    public class OvenCavityOperationalStateCluster : OperationalStateCluster<OperationalStateEnum, ErrorStateEnum>
    {
        public OvenCavityOperationalStateCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.OvenCavityOperationalState, "Oven Cavity Operational State", attributeValueObjects) { }

        public OvenCavityOperationalStateCluster() { }

        #region Properties

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 2;

        #endregion
    }
}
