using BOSCommon.Drivers.Matter;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Models.Enums.DishwasherMode;
using RenriLia.Matter.Models.Enums.ModeBase;
using RenriLia.Matter.Models.MatterMessageModels;
using System;
using System.Collections.Generic;
using BOSCommon.Node.Attributes;

namespace RenriLia.Matter.Clusters.Application.HomeAppliances
{
	/// <summary>
	/// Controls the cleaning mode of a dishwasher.
	/// </summary>
	[Serializable]
	public class DishwasherModeCluster : ModeBaseCluster<DishwasherModeTag, ModeBaseStatusCode>
	{
		public DishwasherModeCluster() : base()
		{

		}

		public DishwasherModeCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.DishwasherMode, "Dishwasher Mode", attributeValueObjects)
		{

		}

		/// <summary>
		/// The Matter cluster revision the BOS driver currently supports.
		/// </summary>
		[NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
		public override ushort BOSSupportedClusterRevision
		{
			get
			{
				// This is the revision the driver declares it supports; a device may report a
				// different revision of its own.
				return 3;
			}
		}
	}
}
