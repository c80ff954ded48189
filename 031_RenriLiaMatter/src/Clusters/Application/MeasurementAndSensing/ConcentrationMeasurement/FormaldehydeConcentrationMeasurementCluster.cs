/*
 * Ties the shared concentration measurement logic to the formaldehyde cluster id under the display
 * name "Formaldehyde Concentration"; all attribute handling and feature flags come from
 * ConcentrationMeasurementCluster.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.MatterMessageModels;
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Application.MeasurementAndSensing.ConcentrationMeasurement
{
    [Serializable]
    public class FormaldehydeConcentrationMeasurementCluster : ConcentrationMeasurementCluster
    {
        public FormaldehydeConcentrationMeasurementCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.FormaldehydeConcentrationMeasurement, "Formaldehyde Concentration", attributeValueObjects)
        {
        }

        /// <summary>
        /// Unlike the list constructor, this form passes no cluster id or name to the base.
        /// </summary>
        public FormaldehydeConcentrationMeasurementCluster()
        {
        }

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision
        {
            get => 0x0003;
        }
    }
}
