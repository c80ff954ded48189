/*
 * Holds one mode option with its label, mode number and semantic tags, where each tag is a plain
 * pair of 16-bit numbers. The JObject constructors parse through the inherited ParseAttributes.
 * The SemanticTags case in SetAttribute creates one SemanticTagStruct per array element. Unlike
 * the ModeBase classes, neither class here overrides ResolveAttributeId, so mapping names to ids
 * is left to the base.
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.ModeSelect
{
    [Serializable]
    public class ModeOptionStruct : StructBase
    {
        public ModeOptionStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public ModeOptionStruct() { }

        public ModeOptionStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        protected override string Summary => Label;

        private string _label = string.Empty;
        [NodeSetting(DisplayName = "Label", ReadOnly = true)]
        public string Label { get => _label; set { _label = value; OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(Label)); } }

        private byte _mode;
        [NodeSetting(DisplayName = "Mode", ReadOnly = true)]
        public byte Mode { get => _mode; set { _mode = value; OnPropertyChanged(nameof(Mode)); } }

        private List<SemanticTagStruct> _semanticTags = new();
        [NodeSetting(DisplayName = "Semantic Tags", ReadOnly = true)]
        public List<SemanticTagStruct> SemanticTags { get => _semanticTags; set { _semanticTags = value; OnPropertyChanged(nameof(SemanticTags)); } }

        /// <summary>
        /// Ids Label = 0, Mode = 1 and SemanticTags = 2 come from declaration order.
        /// </summary>
        enum AttributeId
        {
            Label,
            Mode,
            SemanticTags
        }

        protected override void SetAttribute(uint attributeId, object? value)
        {
            var enumValue = (AttributeId)attributeId;

            switch (enumValue)
            {
                case AttributeId.Label:
                    Label = (string?)value ?? string.Empty;
                    break;
                case AttributeId.Mode:
                    // Convert.ToByte yields 0 for null and throws OverflowException outside 0 to
                    // 255.
                    Mode = Convert.ToByte(value);
                    break;
                case AttributeId.SemanticTags:
                    // A missing array is treated as empty. Each element is cast to JObject, and
                    // new tags are added after those already in the list, which is not cleared
                    // first.
                    var values = (JArray?)value ?? new JArray();
                    foreach (var item in values)
                    {
                        var struct_ = new SemanticTagStruct((JObject)item);
                        SemanticTags.Add(struct_);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Holds a manufacturer code and a tag value, both ushort, parsed from a JObject in the same
    /// way as its parent option.
    /// </summary>
    [Serializable]
    public class SemanticTagStruct : StructBase
    {
        public SemanticTagStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public SemanticTagStruct() { }

        public SemanticTagStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// Both MfgCode and Value raise a Summary notice when set; for MfgCode 4 and Value 7 the
        /// summary reads "Mfg 4 / value 7".
        /// </summary>
        protected override string Summary => $"Mfg {MfgCode} / value {Value}";

        private ushort _mfgCode;
        [NodeSetting(DisplayName = "Mfg Code", ReadOnly = true)]
        public ushort MfgCode { get => _mfgCode; set { _mfgCode = value; OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(MfgCode)); } }

        private ushort _value;
        [NodeSetting(DisplayName = "Value", ReadOnly = true)]
        public ushort Value { get => _value; set { _value = value; OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(Value)); } }

        enum AttributeId
        {
            MfgCode,
            Value
        }

        protected override void SetAttribute(uint attributeId, object? value)
        {
            var enumValue = (AttributeId)attributeId;

            switch (enumValue)
            {
                case AttributeId.MfgCode:
                    MfgCode = Convert.ToUInt16(value);
                    break;
                case AttributeId.Value:
                    // Convert.ToUInt16 gives 0 for null and throws OverflowException for values
                    // outside 0 to 65535.
                    Value = Convert.ToUInt16(value);
                    break;
            }
        }
    }
}
