/*
 * Describes a media track as a string id plus a nested TrackAttributesStruct, built from JSON
 * through SetAttribute ids 0 and 1, with the nested struct's text as the summary.
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System;

namespace RenriLia.Matter.Models.Structs.MediaPlayback
{
    [Serializable]
    public class TrackStruct : StructBase
    {
        #region Properties

        private string _id = string.Empty;
        private TrackAttributesStruct _trackAttributes;

        /// <summary>
        /// The ?. operator makes Summary null, rather than throwing, while no track attributes have
        /// been set.
        /// </summary>
        protected override string Summary => TrackAttributes?.ToString();

        [NodeSetting(DisplayName = "ID", ReadOnly = true)]
        public string ID
        {
            get => _id;
            set
            {
                _id = value;
                OnPropertyChanged(nameof(ID));
            }
        }

        /// <summary>
        /// Unlike ID, this setting is not marked read-only.
        /// </summary>
        [NodeSetting(DisplayName = "Track Attributes")]
        public TrackAttributesStruct TrackAttributes
        {
            get => _trackAttributes;
            set
            {
                _trackAttributes = value;
                OnPropertyChanged(nameof(Summary));
                OnPropertyChanged(nameof(TrackAttributes));
            }
        }

        #endregion

        public TrackStruct(JObject jObject)
        {
            ParseAttributes(jObject);
        }

        public TrackStruct() : base() { }

        public TrackStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }

        private enum AttributeId
        {
            ID = 0,
            TrackAttributes = 1,
        }

        /// <summary>
        /// There is no default case, so ids other than 0 and 1 match nothing and are ignored. A
        /// null ID is stored as an empty string, and the track attributes are rebuilt from the
        /// JObject cast of the value.
        /// </summary>
        protected override void SetAttribute(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.ID:
                    ID = (string)value ?? string.Empty;
                    break;
                case AttributeId.TrackAttributes:
                    TrackAttributes = new TrackAttributesStruct((JObject)value);
                    break;
            }
        }
    }
}
