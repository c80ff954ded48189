/*
 * Describes the attributes of a media track: a language code, an optional list of characteristics
 * and an optional display name. Summary prefers the display name and falls back to the language
 * code. SetAttribute fills the three properties from ids 0 to 2 of a JSON object.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Enums.MediaPlayback;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace RenriLia.Matter.Models.Structs.MediaPlayback
{
    [Serializable]
    public class TrackAttributesStruct : StructBase
    {
        #region Properties

        private string _languageCode = string.Empty; 
        /// <summary>
        /// Stays null unless the Characteristics attribute is applied; after that it is a list,
        /// possibly empty.
        /// </summary>
        private List<CharacteristicEnum> _characteristics;  //Null is valid
        /// <summary>
        /// Null means no display name, and Summary then shows the language code.
        /// </summary>
        private string _displayName = null; //Null is valid

        /// <summary>
        /// Uses ?? rather than an emptiness check, so an empty display name still wins: with
        /// DisplayName "" the summary is "" even if a language code is set.
        /// </summary>
        protected override string Summary => _displayName ?? _languageCode;

        [NodeSetting(DisplayName = "Language Code", ReadOnly = true)]
        public string LanguageCode
        {
            get => _languageCode;
            set
            {
                _languageCode = value;
                OnPropertyChanged(nameof(Summary));
                OnPropertyChanged(nameof(LanguageCode));
            }
        }

        [NodeSetting(DisplayName = "Characteristics", ReadOnly = true)]
        public List<CharacteristicEnum> Characteristics
        {
            get => _characteristics;
            set
            {
                _characteristics = value;
                OnPropertyChanged(nameof(Characteristics));
            }
        }

        [NodeSetting(DisplayName = "Display Name", ReadOnly = true)]
        public string DisplayName
        {
            get => _displayName;
            set
            {
                _displayName = value;
                OnPropertyChanged(nameof(Summary));
                OnPropertyChanged(nameof(DisplayName));
            }
        }

        #endregion

        public TrackAttributesStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public TrackAttributesStruct() : base() { }

        public TrackAttributesStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }

        private enum AttributeId
        {
            LanguageCode = 0,
            Characteristics = 1,
            DisplayName = 2,
        }

        protected override void SetAttribute(uint attributeId, object value)
        {
            var attr = (AttributeId)attributeId;
            switch (attr)
            {
                case AttributeId.LanguageCode:
                    LanguageCode = (string)value ?? string.Empty;
                    break;
                case AttributeId.Characteristics:
                    // A new list replaces any earlier one, and a null array leaves it empty rather
                    // than null, so an applied but empty attribute differs from an absent one.
                    Characteristics = new List<CharacteristicEnum>();
                    foreach (var item in (JArray)value ?? new JArray())
                    {
                        // Each element must be a JSON value convertible to byte; the enum cast
                        // does not check that the byte is a named member.
                        var val = (byte)(JValue)item;
                        Characteristics.Add((CharacteristicEnum)val);
                    }
                    break;
                case AttributeId.DisplayName:
                    // No empty-string fallback here, unlike LanguageCode, so a null value keeps
                    // DisplayName null and Summary falls back to the language code.
                    DisplayName = (string)value;
                    break;
                default:
                    break;
            }
        }
    }
}
