/*
 * Shared base for the label clusters. It holds a single LabelList attribute that is parsed from a
 * JArray of JObjects into LabelStruct items. Subclasses only pass their own ClusterId and name
 * through the protected constructors; any attribute id other than 0 throws
 * MatterUnknownAttributeException.
 */
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.Structs.Label;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Utility.SystemModel
{
    [Serializable]
    public abstract class LabelCluster : ClusterBase
    {
        protected LabelCluster(ClusterId clusterId, string name, List<AttributeValueObject> attributeValueObjects) : base(clusterId, name, attributeValueObjects)
        {

        }

        protected LabelCluster() : base()
        {

        }


        // Cluster revision as supported by RenriLia Matter Driver
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;

        #region BOS Cluster Base
        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Utility;
        #endregion
        #region Attributes
        /// <summary>
        /// LabelList takes the implicit value 0, which is the attribute id SetAttributeCore expects
        /// for it.
        /// </summary>
        private enum AttributeId
        {
            LabelList
        }

        #region LabelList
        [NodeSetting(DisplayName = "Label List")]
        public List<LabelStruct> LabelList
		{
			get => labelList;
            set
			{
				labelList = value;

				OnPropertyChanged(nameof(LabelList));
			}
		}
		private List<LabelStruct> labelList = new List<LabelStruct>();
		#endregion


		/// <summary>
		/// A null value yields an empty label list. Each element must be a JObject, or the loop
		/// throws InvalidCastException before LabelList is touched.
		/// </summary>
		protected override void SetAttributeCore(uint attributeId, object value)
        {
            AttributeId attributeMatch = (AttributeId)attributeId;

            switch (attributeMatch)
            {
                case AttributeId.LabelList:
                {
					// The items are collected in a local list first, so LabelList is assigned
					// once, already complete, and raises a single change notification.
					List<LabelStruct> newLabelList = new List<LabelStruct>();
				
					foreach (JObject listItemRaw in (JArray?)value ?? new JArray())
					{
						LabelStruct listItem = new LabelStruct(listItemRaw);
						
						newLabelList.Add(listItem);
					}

					LabelList = newLabelList;

					break;
                }
                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }

        #endregion
    }
}
