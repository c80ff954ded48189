/*
 * Binds the generic OperationalStateCluster base to the general OperationalStateEnum and
 * ErrorStateEnum types under the OPERATIONAL_STATE cluster id. This class adds no attribute, event
 * or command handling of its own. It only fixes the cluster identity and display name and reports
 * supported revision 3.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Models.Enums.OperationalState;
using RenriLia.Matter.Models.MatterMessageModels;
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Application.General
{
    [Serializable]
    public class GeneralOperationalStateCluster : OperationalStateCluster<OperationalStateEnum, ErrorStateEnum>
    {
        #region Constructor
        public GeneralOperationalStateCluster(List<AttributeValueObject> attributeValueObjects) :
            base(ClusterId.OPERATIONAL_STATE, "Operational State", attributeValueObjects)
        {
        }

        /// <summary>
        /// Passes no cluster id or attribute list, so any setup comes from the base's own
        /// parameterless constructor.
        /// </summary>
        public GeneralOperationalStateCluster() { }

        #endregion

        #region BOS Node Settings

        /// <summary>
        /// Supported cluster revision.
        /// </summary>
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 3;


        #endregion

    }
}
