using System;
using System.Collections.Generic;

using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.MatterMessageModels;

using Newtonsoft.Json.Linq;
using RenriLia.Matter.Models.Events.SoftwareDiagnostics;
using RenriLia.Matter.Models.Structs.SoftwareDiagnostics;

namespace RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement
{
    [Serializable]
    public class SoftwareDiagnosticsCluster : ClusterBase
    {
        [Flags]
        enum Features
        {
            [System.ComponentModel.Description("Watermarks")]
            WTRMRK = 0x00000001, /* Is this WTRMRK supported? */
        }

        #region MyRegion
        Features SupportedFeatures => (Features)FeatureMap;


        List<ThreadMetricsStruct> threadMetrics = new List<ThreadMetricsStruct>();
        private UInt64 currentHeapFree;
        private UInt64 currentHeapUsed;
        private UInt64 currentHeapHighWatermark;
        #endregion


        #region Construction
        public SoftwareDiagnosticsCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.SoftwareDiagnostics, ClusterName.SoftwareDiagnostics, attributeValueObjects) { }
        public SoftwareDiagnosticsCluster() { }
        #endregion


        #region Attributes
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override UInt16 BOSSupportedClusterRevision => 1;

        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public String FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Utility;

        [NodeSetting(DisplayName = "Thread Metrics", ReadOnly = true)]
        public List<ThreadMetricsStruct> ThreadMetrics { get { return threadMetrics; } set { threadMetrics = value; OnPropertyChanged(nameof(ThreadMetrics)); } }

        [NodeSetting(DisplayName = "Current Heap Free", ReadOnly = true)]
        public UInt64 CurrentHeapFree { get { return currentHeapFree; } set { currentHeapFree = value; OnPropertyChanged(nameof(CurrentHeapFree)); } }

        [NodeSetting(DisplayName = "Current Heap Used", ReadOnly = true)]
        public UInt64 CurrentHeapUsed { get { return currentHeapUsed; } set { currentHeapUsed = value; OnPropertyChanged(nameof(CurrentHeapUsed)); } }

        [NodeSetting(DisplayName = "Current Heap High Watermark", ReadOnly = true)]
        public UInt64 CurrentHeapHighWatermark { get { return currentHeapHighWatermark; } set { currentHeapHighWatermark = value; OnPropertyChanged(nameof(CurrentHeapHighWatermark)); } }
        #endregion


        #region Methods
        /// <summary>
        /// Reset all watermarks.
        /// </summary>
        [NodeFunction(DisplayName = "Reset Watermarks")]
        public void ResetWatermarks()
        {
            SendDeviceCommand("ResetWatermarks");
        }

        public override void HandleEvent(UInt32 eventId, JToken? data)
        {
            switch ((EventId)eventId)
            {
                case EventId.SoftwareFault:
                    data!.To<SoftwareFaultEvent>();
                    break;

                default:
                    throw new MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");
            }
        }

        protected override void SetAttributeCore(UInt32 attributeId, object value)
        {
            AttributeId attribute = (AttributeId)attributeId;
            switch (attribute)
            {
                case AttributeId.ThreadMetrics:                    
                    ThreadMetrics = new List<ThreadMetricsStruct>();
                    foreach (JObject item in (JArray?)value ?? new JArray())
                    {
                        ThreadMetricsStruct metrics = new(item);
                        ThreadMetrics.Add(metrics);
                    }
                    break;

                case AttributeId.CurrentHeapFree:
                    CurrentHeapFree = Convert.ToUInt64(value); // Do not use UInt64 directly as JSON might return int only
                    break;

                case AttributeId.CurrentHeapUsed:
                    CurrentHeapUsed = Convert.ToUInt64(value); // Do not use UInt64 directly as JSON might return int only
                    break;

                case AttributeId.CurrentHeapHighWatermark:
                    CurrentHeapHighWatermark = Convert.ToUInt64(value); // Do not use UInt64 directly as JSON might return int only
                    break;

                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
        #endregion


        enum AttributeId
        {
            ThreadMetrics,
            CurrentHeapFree,
            CurrentHeapUsed,
            CurrentHeapHighWatermark,
        }

        enum EventId
        {
            SoftwareFault,
        }
    }
}
