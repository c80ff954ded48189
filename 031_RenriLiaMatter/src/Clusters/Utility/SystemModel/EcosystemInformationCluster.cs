/*
 * Keeps the Ecosystem Information cluster's two list attributes, the device directory and the
 * location directory, and fills them from raw JSON. Values arrive through SetAttributeCore, which
 * casts the numeric attribute id onto the private AttributeId enum and rebuilds the matching list
 * from a JArray of JObjects. Each property setter raises a change notification through the
 * ClusterBase OnPropertyChanged call. Any id without an enum member throws
 * MatterUnknownAttributeException.
 */
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.EcosystemInformation;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Utility.SystemModel
{
    [Serializable]
    public class EcosystemInformationCluster : ClusterBase
    {


        public EcosystemInformationCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.EcosystemInformation, "Ecosystem Information", attributeValueObjects)
        {
        }

        public EcosystemInformationCluster() : base() {}


        // Cluster revision as supported by RenriLia Matter Driver
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;

        #region BOS Cluster Base
        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Utility;
        #endregion
        #region Attributes
        /// <summary>
        /// Members take implicit values by position: DeviceDirectory is 0 and LocationDirectory is
        /// 1. SetAttributeCore casts the incoming id straight onto them, so reordering or inserting
        /// a member changes which attribute each id fills.
        /// </summary>
        private enum AttributeId
        {
            DeviceDirectory,
            LocationDirectory
        }

        #region DeviceDirectory
        [NodeSetting(DisplayName = "Device Directory", ReadOnly = true)]
        public List<EcosystemDeviceStruct> DeviceDirectory
		{
			get => deviceDirectory;
            set
			{
				deviceDirectory = value;

				OnPropertyChanged(nameof(DeviceDirectory));
			}
		}
		private List<EcosystemDeviceStruct> deviceDirectory = new List<EcosystemDeviceStruct>();
		#endregion
		#region LocationDirectory
		[NodeSetting(DisplayName = "Location Directory", ReadOnly = true)]
        public List<EcosystemLocationStruct> LocationDirectory
		{
			get => locationDirectory;
            set
			{
				locationDirectory = value;

				OnPropertyChanged(nameof(LocationDirectory));
			}
		}
		private List<EcosystemLocationStruct> locationDirectory = new List<EcosystemLocationStruct>();
		#endregion


		/// <summary>
		/// A null value is treated as an empty JArray, so that directory is reset to an empty list.
		/// A non-null value must be a JArray whose elements are all JObjects, or the casts throw
		/// InvalidCastException.
		/// </summary>
		protected override void SetAttributeCore(uint attributeId, object value)
        {
            AttributeId attributeMatch = (AttributeId)attributeId;

            switch (attributeMatch)
            {
                case AttributeId.DeviceDirectory:
                {
					// A new list replaces the old one on every update, so entries from an earlier
					// report never carry over.
					DeviceDirectory = new List<EcosystemDeviceStruct>();
				
					foreach (JObject listItemRaw in (JArray?)value ?? new JArray())
					{
						EcosystemDeviceStruct listItem = new EcosystemDeviceStruct(listItemRaw);
						
						DeviceDirectory.Add(listItem);
					}

					break;
                }
                case AttributeId.LocationDirectory:
                {
					LocationDirectory = new List<EcosystemLocationStruct>();
				
					foreach (JObject listItemRaw in (JArray?)value ?? new JArray())
					{
						EcosystemLocationStruct listItem = new EcosystemLocationStruct(listItemRaw);
						
						LocationDirectory.Add(listItem);
					}

					break;
                }
                // Any id other than 0 or 1 lands here, because the enum cast accepts any number
                // without checking it.
                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }

        #endregion
    }
}
