using System;
using System.Collections.Generic;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.MatterMessageModels;

namespace RenriLia.Matter.Clusters.Application.MeasurementAndSensing.ConcentrationMeasurement
{
    /// <summary>
    /// Matter cluster representing support of the Carbon Dioxide Concentration Measurement cluster.
    /// </summary>
    /// <remarks>https://github.com/project-chip/connectedhomeip/blob/master/data_model/1.2/clusters/CarbonDioxideConcentrationMeasurement.xml</remarks>
    [Serializable]
    public class CarbonDioxideConcentrationMeasurementCluster : ConcentrationMeasurementCluster
    {
        #region Constructors

        /// <summary>
        /// Constructs the cluster using Matter message attributes.
        /// </summary>
        public CarbonDioxideConcentrationMeasurementCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.Carbon_Dioxide_Concentration_Measurement, "Carbon Dioxide Concentration", attributeValueObjects)
        {
        }

        /// <summary>
        /// Constructs the cluster with empty data;
        /// </summary>
        public CarbonDioxideConcentrationMeasurementCluster()
        {
        }

        #endregion

        #region Public properties
        
        /// <summary>
        /// Revision of this cluster that this model implements; it may differ from the revision the
        /// device reports.
        /// </summary>
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 3;

        #endregion
    }
}
