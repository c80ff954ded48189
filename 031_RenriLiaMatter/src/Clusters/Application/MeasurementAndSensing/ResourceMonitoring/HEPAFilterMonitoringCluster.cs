using System;
using System.Collections.Generic;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.MatterMessageModels;

namespace RenriLia.Matter.Clusters.Application.MeasurementAndSensing.ResourceMonitoring
{
    /// <summary>
    /// Matter cluster representing support of the HEPA Filter Monitoring cluster.
    /// </summary>
    /// <remarks>https://github.com/project-chip/connectedhomeip/blob/v1.4.2.0/data_model/1.4/clusters/HepaFilterMonitoring.xml</remarks>
    [Serializable]
    public class HEPAFilterMonitoringCluster : ResourceMonitoringCluster
    {
        #region Constructors

        /// <summary>
        /// Constructs the cluster using Matter message attributes.
        /// </summary>
        public HEPAFilterMonitoringCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.HEPA_Filter_Monitoring, "HEPA Filter Monitoring", attributeValueObjects)
        {
        }

        /// <summary>
        /// Constructs the cluster with empty data;
        /// </summary>
        public HEPAFilterMonitoringCluster()
        {
        }

        #endregion

        #region Public properties
        
        /// <summary>
        /// Declared here even though it matches the base value, so this cluster's revision can
        /// change on its own.
        /// </summary>
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;

        #endregion
    }
}
