using System;
using System.Collections.Generic;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.MatterMessageModels;

namespace RenriLia.Matter.Clusters.Application.MeasurementAndSensing.ResourceMonitoring
{
    /// <summary>
    /// Matter cluster representing support of the Activated Carbon Filter Monitoring cluster.
    /// </summary>
    /// <remarks>https://github.com/project-chip/connectedhomeip/blob/v1.4.2.0/data_model/1.4/clusters/ActivatedCarbonFilterMonitoring.xml</remarks>
    [Serializable]
    public class ActivatedCarbonFilterMonitoringCluster : ResourceMonitoringCluster
    {
        #region Constructors

        /// <summary>
        /// Constructs the cluster using Matter message attributes.
        /// </summary>
        public ActivatedCarbonFilterMonitoringCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.Activated_Carbon_Filter_Monitoring, "Activated Carbon Filter Monitoring", attributeValueObjects)
        {
        }

        /// <summary>
        /// Constructs the cluster with empty data;
        /// </summary>
        public ActivatedCarbonFilterMonitoringCluster()
        {
        }

        #endregion

        #region Public properties
        
        /// <summary>
        /// Overrides the base revision with the same value, so this cluster can declare its own
        /// revision separately.
        /// </summary>
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;

        #endregion
    }
}
