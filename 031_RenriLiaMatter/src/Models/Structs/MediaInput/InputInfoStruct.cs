/*
 * Describes one media input: its index, input type, name and description. SetAttribute fills these
 * from ids 0 to 3 of a JSON object, and the name alone serves as the summary.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Enums.MediaInput;
using Newtonsoft.Json.Linq;
using System;

namespace RenriLia.Matter.Models.Structs.MediaInput
{
    [Serializable]
    public class InputInfoStruct : StructBase
    {
        #region Properties

        private byte _index;
        private InputTypeEnum _inputType;
        private string _name = string.Empty;
        /// <summary>
        /// Both strings start empty, so they are never null before parsing.
        /// </summary>
        private string _description = string.Empty;

        /// <summary>
        /// Only Name feeds Summary, so only its setter raises a Summary change.
        /// </summary>
        protected override string Summary => Name;

        [NodeSetting(DisplayName = "Index", ReadOnly = true)]
        public byte Index
        {
            get => _index;
            set
            {
                _index = value;
                OnPropertyChanged(nameof(Index));
            }
        }

        [NodeSetting(DisplayName = "Input Type", ReadOnly = true)]
        public InputTypeEnum InputType
        {
            get => _inputType;
            set
            {
                _inputType = value;
                OnPropertyChanged(nameof(InputType));
            }
        }

        [NodeSetting(DisplayName = "Name", ReadOnly = true)]
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Summary));
                OnPropertyChanged(nameof(Name));
            }
        }

        [NodeSetting(DisplayName = "Description", ReadOnly = true)]
        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        #endregion

        public InputInfoStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public InputInfoStruct() : base() { }

        public InputInfoStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }

        private enum AttributeId
        {
            Index = 0,
            InputType = 1,
            Name = 2,
            Description = 3,
        }

        /// <summary>
        /// Ids other than 0 to 3 are ignored. Index and InputType go through Convert.ToByte, so
        /// numbers above 255 throw OverflowException, and the InputType cast accepts any byte even
        /// if no enum member has that value. Null strings are stored as empty strings.
        /// </summary>
        protected override void SetAttribute(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.Index:
                    Index = Convert.ToByte(value);
                    break;
                case AttributeId.InputType:
                    InputType = (InputTypeEnum)Convert.ToByte(value);
                    break;
                case AttributeId.Name:
                    Name = (string)value ?? string.Empty;
                    break;
                case AttributeId.Description:
                    Description = (string)value ?? string.Empty;
                    break;
                default:
                    break;
            }
        }
    }
}
