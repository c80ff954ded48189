using System;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.BasicInformation
{
    /// <summary>
    /// Minimum session and subscription counts the device guarantees for each fabric.
    /// </summary>
    [Serializable]
    public class CapabilityMinimaStruct: StructBase
    {
        public CapabilityMinimaStruct(JObject jObject) =>
            this.ParseAttributes(jObject);
        
        public CapabilityMinimaStruct() { }

        public CapabilityMinimaStruct(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Ids 0 and 1 follow member order.
        /// </summary>
        private enum AttributeId
        {
            CaseSessionsPerFabric,
            SubscriptionsPerFabric
        }
        
        /// <summary>
        /// For example, 3 sessions and 4 subscriptions give "CASE sessions 3 / subscriptions 4".
        /// </summary>
        protected override string Summary => $"CASE sessions {this.CaseSessionsPerFabric} / subscriptions {this.SubscriptionsPerFabric}";
        
        /// <summary>
        /// Gets or sets the guaranteed minimum number of concurrent CASE sessions that will be supported for the commissioner fabric of the device, for a commissionee device that is used in a Commissioner Commissioning Flow, or a commissioner device that uses the Minimal Commissioner Discovery mechanism.
        /// </summary>
        [NodeSetting(DisplayName = "Case Sessions Per Fabric", ReadOnly = true)]
        public ushort CaseSessionsPerFabric
        {
            get => this.caseSessionsPerFabric;
            set
            {
                this.caseSessionsPerFabric = value;
                this.OnPropertyChanged(nameof(this.Summary));
                this.OnPropertyChanged(nameof(this.CaseSessionsPerFabric));
            }
        }

        private ushort caseSessionsPerFabric;

        /// <summary>
        /// Gets or sets the guaranteed minimum number of concurrent subscriptions per each supported concurrent fabric that will be supported by the device.
        /// </summary>
        [NodeSetting(DisplayName = "Subscriptions Per Fabric", ReadOnly = true)]
        public ushort SubscriptionsPerFabric
        {
            get => this.subscriptionsPerFabric;
            set
            {
                this.subscriptionsPerFabric = value;
                this.OnPropertyChanged(nameof(this.Summary));
                this.OnPropertyChanged(nameof(this.SubscriptionsPerFabric));
            }
        }
        
        private ushort subscriptionsPerFabric;

        /// <inheritdoc />
        protected override void SetAttribute(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.CaseSessionsPerFabric:
                    // Convert.ToUInt16 turns null into 0 and throws for values above 65535 or
                    // below zero.
                    this.CaseSessionsPerFabric = Convert.ToUInt16(value);
                    break;
                
                case AttributeId.SubscriptionsPerFabric:
                    this.SubscriptionsPerFabric = Convert.ToUInt16(value);
                    break;
            }
        }
    }
}
