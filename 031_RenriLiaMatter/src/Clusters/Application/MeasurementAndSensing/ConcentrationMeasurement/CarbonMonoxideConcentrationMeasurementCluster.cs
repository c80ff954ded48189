using System;
using System.Collections.Generic;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.MatterMessageModels;

namespace RenriLia.Matter.Clusters.Application.MeasurementAndSensing.ConcentrationMeasurement
{
    /// <summary>
    /// Matter cluster representing support of the Carbon Monoxide Concentration Measurement cluster.
    /// </summary>
    /// <remarks>https://github.com/project-chip/connectedhomeip/blob/master/data_model/1.2/clusters/CarbonMonoxideConcentrationMeasurement.xml</remarks>
    [Serializable]
    public class CarbonMonoxideConcentrationMeasurementCluster : ConcentrationMeasurementCluster
    {
        #region Constructors

        /// <summary>
        /// Constructs the cluster using Matter message attributes.
        /// </summary>
        public CarbonMonoxideConcentrationMeasurementCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.Carbon_Monoxide_Concentration_Measurement, "Carbon Monoxide Concentration", attributeValueObjects)
        {
        }

        /// <summary>
        /// Constructs the cluster with empty data;
        /// </summary>
        public CarbonMonoxideConcentrationMeasurementCluster()
        {
        }

        #endregion

        #region Public properties
        
        /// <summary>
        /// Revision of this cluster that this model implements, shown as read-only info next to
        /// what the device reports.
        /// </summary>
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 3;

        #endregion
    }
}
