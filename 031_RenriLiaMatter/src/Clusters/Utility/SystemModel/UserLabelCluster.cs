/*
 * Represents the User Label cluster. Its LabelList attribute and its parsing are inherited from
 * LabelCluster; this class only supplies ClusterId.UserLabel and its display name, and reports
 * supported revision 1.
 */
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Models.Structs.Label;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.MatterMessageModels;
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Utility.SystemModel
{
    [Serializable]
    public class UserLabelCluster : LabelCluster
    {


        /// <summary>
        /// The attribute values go unchanged to LabelCluster, along with this cluster's id and
        /// name.
        /// </summary>
        public UserLabelCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.UserLabel, "User Label", attributeValueObjects)
        {
        }

        public UserLabelCluster() : base() {}


        // Cluster revision as supported by RenriLia Matter Driver
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;
    }
}
