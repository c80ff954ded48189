/*
 * Holds a label and value pair of strings, filled from a JSON object through SetAttribute, where
 * id 0 sets the label and id 1 the value, and summarized as "label / value".
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System;

namespace RenriLia.Matter.Models.Structs.Label
{
    [Serializable]
    public class LabelStruct : StructBase
    {
        #region Properties

        /// <summary>
        /// Both start empty, so the properties return empty strings rather than null before any
        /// attribute is applied.
        /// </summary>
        private string _label = string.Empty;
        private string _value = string.Empty;

        /// <summary>
        /// Both parts feed Summary, so each setter raises a Summary change along with its own.
        /// </summary>
        protected override string Summary => this.Label + " / " + Value;

        [NodeSetting(DisplayName = "Label", ReadOnly = true)]
        public string Label
        {
            get => _label;
            set
            {
                _label = value; 
                OnPropertyChanged(nameof(Summary));
                OnPropertyChanged(nameof(Label));
            }
        }

        [NodeSetting(DisplayName = "Value", ReadOnly = true)]
        public string Value
        {
            get => _value;
            set
            {
                _value = value;
                OnPropertyChanged(nameof(Summary));
                OnPropertyChanged(nameof(Value));
            }
        }

        #endregion Properties

        public LabelStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public LabelStruct() : base() { }

        public LabelStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        private enum AttributeId
        {
            Label = 0,
            Value = 1,
        }

        /// <summary>
        /// A null value is stored as an empty string, which keeps both properties non-null. Ids
        /// other than 0 and 1 are ignored.
        /// </summary>
        protected override void SetAttribute(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.Label:
                    Label = (string)value ?? string.Empty;
                    break;
                case AttributeId.Value:
                    Value = (string)value ?? string.Empty;
                    break;
                default:
                    break;
            }
        }
    }
}
