/*
 * Holds one mode option with its label, mode number and a list of mode tags, where every tag's
 * value is a BOSEnum built over a caller-supplied type. The type passed to ModeOptionStruct is
 * kept in _modeTagType and handed to each ModeTagStruct created while parsing the modeTags array.
 * Both classes override ResolveAttributeId to map the JSON property names label, mode, modeTags,
 * mfgCode and value to their AttributeId values. Any other name is passed on to the base.
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.ModeBase
{
    [Serializable]
    public class ModeOptionStruct : StructBase
    {
        /// <summary>
        /// Set only by the JObject constructor; the parameterless and serialization constructors
        /// leave it null.
        /// </summary>
        readonly Type _modeTagType;

        public ModeOptionStruct(Type modeTagType, JObject jObject)
        {
            // Must be assigned before ParseAttributes, since the ModeTags case in SetAttribute
            // reads this field to build each tag.
            _modeTagType = modeTagType;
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

        private List<ModeTagStruct> _modeTags = new();
        [NodeSetting(DisplayName = "Mode Tags", ReadOnly = true)]
        public List<ModeTagStruct> ModeTags { get => _modeTags; set { _modeTags = value; OnPropertyChanged(nameof(ModeTags)); } }

        enum AttributeId
        {
            Label,
            Mode,
            ModeTags
        }

        protected override uint ResolveAttributeId(string propertyName) => propertyName switch
        {
            "label" => (uint)AttributeId.Label,
            "mode" => (uint)AttributeId.Mode,
            "modeTags" => (uint)AttributeId.ModeTags,
            _ => base.ResolveAttributeId(propertyName)
        };

        protected override void SetAttribute(uint attributeId, object? value)
        {
            var enumValue = (AttributeId)attributeId;

            switch (enumValue)
            {
                case AttributeId.Label:
                    Label = (string?)value ?? string.Empty;
                    break;
                case AttributeId.Mode:
                    Mode = Convert.ToByte(value);
                    break;
                case AttributeId.ModeTags:
                    // A fresh list replaces the old one, so a repeated modeTags value does not
                    // pile up entries, and the setter raises its change notice.
                    ModeTags = new List<ModeTagStruct>();

                    var values = (JArray?)value ?? new JArray();
                    foreach (var item in values)
                    {
                        // Each array element is cast to JObject, so a non-object entry throws
                        // InvalidCastException.
                        var struct_ = new ModeTagStruct(_modeTagType, (JObject)item);
                        ModeTags.Add(struct_);
                    }
                    break;
            }
        }
    }

    [Serializable]
    public class ModeTagStruct : StructBase
    {
        public ModeTagStruct(Type modeTagType, JObject jObject)
        {
            // Creates the BOSEnum over the supplied type before parsing, so the Value case in
            // SetAttribute has this instance to write into.
            Value = new(modeTagType);

            ParseAttributes(jObject);
        }

        public ModeTagStruct() { }

        public ModeTagStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// Falls back to an empty string if the BOSEnum's ToString returns null.
        /// </summary>
        protected override string Summary => Value.ToString() ?? String.Empty;

        private ushort _mfgCode;
        [NodeSetting(DisplayName = "Mfg Code", ReadOnly = true)]
        public ushort MfgCode { get => _mfgCode; set { _mfgCode = value; OnPropertyChanged(nameof(MfgCode)); } }

        private BOSCommon.ValueTypes.BOSEnum _value = new();
        [NodeSetting(DisplayName = "Value", ReadOnly = true)]
        public BOSCommon.ValueTypes.BOSEnum Value { get => _value; set { _value = value; OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(Value)); } }

        enum AttributeId
        {
            MfgCode,
            Value
        }

        protected override uint ResolveAttributeId(string propertyName) => propertyName switch
        {
            "mfgCode" => (uint)AttributeId.MfgCode,
            "value" => (uint)AttributeId.Value,
            _ => base.ResolveAttributeId(propertyName)
        };

        protected override void SetAttribute(uint attributeId, object? value)
        {
            var enumValue = (AttributeId)attributeId;

            switch (enumValue)
            {
                case AttributeId.MfgCode:
                    MfgCode = Convert.ToUInt16(value);
                    break;
                case AttributeId.Value:
                    // Sets Mode on the existing BOSEnum instead of replacing Value, which keeps
                    // the type chosen in the constructor. The number is read with Convert.ToInt32,
                    // so null gives 0.
                    Value.Mode = Convert.ToInt32(value);
                    break;
            }
        }
    }
}
