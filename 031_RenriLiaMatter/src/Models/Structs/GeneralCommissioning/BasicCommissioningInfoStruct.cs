/*
 * Holds the two fail-safe timing values of commissioning info as read-only node properties. They
 * are filled by attribute id through SetAttribute after the JObject constructor passes the object
 * to the base ParseAttributes. Both values appear in the summary, so each setter notifies Summary
 * before its own name.
 */
using System;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.GeneralCommissioning
{
    [Serializable]
    public class BasicCommissioningInfoStruct : StructBase
    {
        public BasicCommissioningInfoStruct(JObject jObject)
        {
            this.ParseAttributes(jObject);
        }

        public BasicCommissioningInfoStruct()
        {
            
        }

        public BasicCommissioningInfoStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>
        /// With 60 and 900 stored, this reads "Fail-safe 60 s / max 900 s".
        /// </summary>
        protected override string Summary => $"Fail-safe {this.FailSafeExpiryLengthSeconds} s / max {this.MaxCumulativeFailsafeSeconds} s";

        private ushort _failSafeExpiryLengthSeconds;
        [NodeSetting(DisplayName = "Failsafe Ex", ReadOnly = true)]
        public ushort FailSafeExpiryLengthSeconds
        {
            get => this._failSafeExpiryLengthSeconds;
            set
            {
                this._failSafeExpiryLengthSeconds = value;
                this.OnPropertyChanged(nameof(this.Summary));
                this.OnPropertyChanged();
            }
        }

        private ushort _maxCumulativeFailsafeSeconds;
        [NodeSetting(DisplayName = "Max Cumulative Failsafe Seconds", ReadOnly = true)]
        public ushort MaxCumulativeFailsafeSeconds
        {
            get => this._maxCumulativeFailsafeSeconds;
            set
            {
                this._maxCumulativeFailsafeSeconds = value;
                this.OnPropertyChanged(nameof(this.Summary));
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Id 0 sets the expiry length, id 1 sets the cumulative maximum, and other ids are dropped
        /// without effect. Convert.ToUInt16 accepts 0 to 65535 and throws OverflowException outside
        /// that range, for example on 70000 or -1. A null value becomes 0.
        /// </summary>
        protected override void SetAttribute(uint attributeId, object value)
        {
            var attribute = (AttributeId)attributeId;
            switch (attribute)
            {
                case AttributeId.FailSafeExpiryLengthSeconds:
                    this.FailSafeExpiryLengthSeconds = Convert.ToUInt16(value);
                    break;
                case AttributeId.MaxCumulativeFailsafeSeconds:
                    this.MaxCumulativeFailsafeSeconds = Convert.ToUInt16(value);
                    break;
                default:
                    break;
            }
        }

        private enum AttributeId
        {
            FailSafeExpiryLengthSeconds = 0,
            MaxCumulativeFailsafeSeconds = 1,
        }
    }
}
