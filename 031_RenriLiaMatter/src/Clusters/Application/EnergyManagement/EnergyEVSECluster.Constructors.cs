/*
 * Gives the EVSE cluster two ways to be built: from a list of attribute values, passed to
 * ClusterBase with the EnergyEVSE cluster id and the name "Energy EVSE", or with no arguments.
 */
using BOSCommon.Drivers.Matter;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Enums.EnergyEVSE;
using RenriLia.Matter.Models.MatterMessageModels;
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Application.EnergyManagement
{
    [Serializable]
    public partial class EnergyEVSECluster : ClusterBase
    {
        public EnergyEVSECluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.EnergyEVSE, "Energy EVSE", attributeValueObjects) { }

        public EnergyEVSECluster() { }
    }
}
