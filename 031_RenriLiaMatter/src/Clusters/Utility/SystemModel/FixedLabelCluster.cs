/*
 * Represents the Fixed Label cluster. All attribute handling, including parsing the LabelList, is
 * inherited from LabelCluster; this class only supplies ClusterId.FixedLabel and its display name,
 * and reports supported revision 1.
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
    public class FixedLabelCluster : LabelCluster
    {


        /// <summary>
        /// The attribute values are passed unchanged to LabelCluster, which hands them on to
        /// ClusterBase together with this cluster's id and name.
        /// </summary>
        public FixedLabelCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.FixedLabel, "Fixed Label", attributeValueObjects)
        {
        }

        public FixedLabelCluster() : base() {}


        // Cluster revision as supported by RenriLia Matter Driver
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;
    }
}
