/*
 * Holds one step and label pair as read-only node properties. The JObject constructor hands the
 * object to the base ParseAttributes, and values reach the two properties by numeric id through
 * the SetAttribute override. The label doubles as the summary, so only a label change also
 * notifies Summary.
 */
using System;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.EnergyPreference
{
    [Serializable]
    public class BalanceStruct : StructBase
    {
        public BalanceStruct(JObject jObject)
        {
            this.ParseAttributes(jObject);
        }

        public BalanceStruct()
        {
            
        }

        /// <summary>
        /// Deserialization constructor: all restoring is left to the base class, and nothing extra
        /// is read here.
        /// </summary>
        public BalanceStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        protected override string Summary => this.Label;

        private byte _step;
        [NodeSetting(DisplayName = "Step", ReadOnly = true)]
        public byte Step
        {
            get => this._step;
            set
            {
                this._step = value;
                this.OnPropertyChanged();
            }
        }

        private string _label = string.Empty;
        [NodeSetting(DisplayName = "Label", ReadOnly = true)]
        public string Label
        {
            get => this._label;
            set
            {
                this._label = value;
                this.OnPropertyChanged(nameof(this.Summary));
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Id 0 maps to Step and id 1 to Label, and any other id is ignored. Convert.ToByte throws
        /// OverflowException for numbers outside 0 to 255, such as 300.
        /// </summary>
        protected override void SetAttribute(uint attributeId, object value)
        {
            var attribute = (AttributeId)attributeId;
            switch (attribute)
            {
                case AttributeId.Step:
                    this.Step = Convert.ToByte(value);
                    break;
                case AttributeId.Label:
                    // The fallback keeps Label non-null, so Summary never yields null either.
                    this.Label = Convert.ToString(value) ?? string.Empty;
                    break;
                default:
                    break;
            }
        }

        private enum AttributeId
        {
            Step = 0,
            Label = 1
        }
    }
}
