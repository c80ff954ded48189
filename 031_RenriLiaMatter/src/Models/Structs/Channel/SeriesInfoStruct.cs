/*
 * Holds the season and episode of a program, read from a JSON object. SetAttribute maps ids 0 and
 * 1 to the two string properties, and each setter raises change notices for Summary and for
 * itself.
 */
using System;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.Channel
{
    [Serializable]
    public class SeriesInfoStruct: StructBase
    {
        public SeriesInfoStruct(JObject jObject) =>
            this.ParseAttributes(jObject);

        public SeriesInfoStruct() { }

        public SeriesInfoStruct(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// By declaration order, Season is 0 and Episode is 1.
        /// </summary>
        private enum AttributeId
        {
            Season,
            Episode
        }

        /// <summary>
        /// Both values are strings and are shown as given. For example, season "2" and episode "5"
        /// display as "Season 2 / episode 5", and empty values still produce the fixed words.
        /// </summary>
        protected override string Summary => $"Season {this.Season} / episode {this.Episode}";
        
        /// <summary>
        /// Gets or sets the serial or season of the episode.
        /// </summary>
        [NodeSetting(DisplayName = "Season")]
        public string Season
        {
            get => this.season;
            set
            {
                this.season = value;
                this.OnPropertyChanged(nameof(this.Summary));
                this.OnPropertyChanged(nameof(this.Season));
            }
        }

        private string season = string.Empty;

        /// <summary>
        /// Gets or sets episode number.
        /// </summary>
        [NodeSetting(DisplayName = "Episode")]
        public string Episode
        {
            get => this.episode;
            set
            {
                this.episode = value;
                this.OnPropertyChanged(nameof(this.Summary));
                this.OnPropertyChanged(nameof(this.Episode));
            }
        }

        private string episode = string.Empty;

        /// <inheritdoc />
        protected override void SetAttribute(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.Season:
                    // A null value becomes an empty string, and any value that is not a string
                    // throws InvalidCastException from the cast.
                    this.Season = (string)value ?? string.Empty;
                    break;
                
                case AttributeId.Episode:
                    this.Episode = (string)value ?? string.Empty;
                    break;
            }
        }
    }
}
