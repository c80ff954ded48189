/*
 * Holds the Proxy Configuration cluster's only attribute, ConfigurationList, which
 * SetAttributeCore rebuilds from a JArray of JObjects as ConfigurationStruct items. The setter
 * raises a change notification. Attribute ids other than 0 throw MatterUnknownAttributeException.
 */
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.Structs.ProxyConfiguration;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Utility.SystemModel
{
    [Serializable]
    public class ProxyConfigurationCluster : ClusterBase
    {


        public ProxyConfigurationCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.ProxyConfiguration, "Proxy Configuration", attributeValueObjects)
        {
        }

        public ProxyConfigurationCluster() : base() {}


        // Cluster revision as supported by RenriLia Matter Driver
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;

        #region BOS Cluster Base
        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Utility;
        #endregion
        #region Attributes
        /// <summary>
        /// ConfigurationList is implicitly 0, which is the attribute id matched by
        /// SetAttributeCore.
        /// </summary>
        private enum AttributeId
        {
            ConfigurationList
        }

        #region ConfigurationList
        [NodeSetting(DisplayName = "Configuration List")]
        public List<ConfigurationStruct> ConfigurationList
		{
			get => configurationList;
            set
			{
				configurationList = value;

				OnPropertyChanged(nameof(ConfigurationList));
			}
		}
		private List<ConfigurationStruct> configurationList = new List<ConfigurationStruct>();
		#endregion


		/// <summary>
		/// A null value is treated as an empty array. A non-array value, or an element that is not
		/// a JObject, makes the casts throw InvalidCastException.
		/// </summary>
		protected override void SetAttributeCore(uint attributeId, object value)
        {
            AttributeId attributeMatch = (AttributeId)attributeId;

            switch (attributeMatch)
            {
                case AttributeId.ConfigurationList:
                {
					// Replacing the list rather than clearing it means the previous report's
					// entries are dropped on each update.
					ConfigurationList = new List<ConfigurationStruct>();
				
					foreach (JObject listItemRaw in (JArray?)value ?? new JArray())
					{
						ConfigurationStruct listItem = new ConfigurationStruct(listItemRaw);
						
						ConfigurationList.Add(listItem);
					}

					break;
                }
                default:
                    // Every attribute id other than 0 reaches this branch.
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }

        #endregion
    }
}
