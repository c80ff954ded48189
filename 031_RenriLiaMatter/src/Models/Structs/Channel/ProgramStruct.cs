/*
 * Models one program entry built from a JSON object, whose attributes arrive by numeric id through
 * SetAttribute. Text fields are coerced to empty strings when null and numeric fields go through
 * Convert. Nested objects and arrays are wrapped in their own struct types through those types'
 * JObject constructors. Start and end times are kept as raw uint seconds, and StartTime and
 * EndTime are computed from them and shown in local time. Properties carry JsonProperty names for
 * Newtonsoft serialization and NodeSetting attributes for display, with the nested struct and
 * struct-list properties being the ones not marked read-only.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Bitmaps.Channel;
using RenriLia.Matter.Models.Structs.ContentLauncher;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.Channel
{
    [Serializable]
    public class ProgramStruct: StructBase
    {
        public ProgramStruct(JObject jObject) =>
            this.ParseAttributes(jObject);

        public ProgramStruct() { }

        public ProgramStruct(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// Members take implicit values 0 through 18 in declaration order, so Identifier is 0 and
        /// ExternalIDList is 18. Inserting or reordering a member shifts every id after it and
        /// changes which property an incoming attribute lands in.
        /// </summary>
        private enum AttributeId
        {
            Identifier,
            Channel,
            StartTime,
            EndTime,
            Title,
            Subtitle,
            Description,
            AudioLanguages,
            Ratings,
            ThumbnailUrl,
            PosterArtUrl,
            DvbiUrl,
            ReleaseDate,
            ParentalGuidanceText,
            RecordingFlag,
            SeriesInfo,
            CategoryList,
            CastList,
            ExternalIDList
        }

        /// <summary>
        /// Summary follows Title alone, so Title is the only setter that also raises a Summary
        /// change, and an empty Title gives an empty summary.
        /// </summary>
        protected override string Summary => this.Title;

        /// <summary>
        /// Gets or sets unique identifier of the program. Used in matching program title.
        /// </summary>
        [NodeSetting(DisplayName = "Identifier", ReadOnly = true)]
        [JsonProperty("identifier")]
        public string Identifier
        {
            get => this.identifier;
            set
            {
                this.identifier = value;
                this.OnPropertyChanged(nameof(this.Identifier));
            }
        }

        /// <summary>
        /// Text fields start as empty strings, so a program whose data lacks an attribute exposes
        /// an empty string rather than null, unless a caller assigns null through the setter
        /// directly.
        /// </summary>
        private string identifier = string.Empty;

        /// <summary>
        /// Gets or sets channel information.
        /// </summary>
        [NodeSetting(DisplayName = "Channel")]
        [JsonProperty("channel")]
        public ChannelInfoStruct Channel
        {
            get => this.channel;
            set
            {
                this.channel = value;
                this.OnPropertyChanged(nameof(this.Channel));
            }
        }

        /// <summary>
        /// Channel has no initializer and stays null until the Channel attribute is applied.
        /// </summary>
        private ChannelInfoStruct channel;

        /// <summary>
        /// Gets or sets start time of the program (UTC).
        /// </summary>
        [NodeSetting(ReadOnly = true, Hidden = true)]
        [JsonProperty("startTime")]
        [Browsable(false)]
        public uint StartTimeRaw
        {
            get => this.startTime;
            set
            {
                this.startTime = value;
                // StartTime has no backing field of its own, so this notice is what tells bound
                // views that the computed time changed along with the raw value.
                this.OnPropertyChanged(nameof(this.StartTime));
                this.OnPropertyChanged(nameof(this.StartTimeRaw));
            }
        }

        /// <summary>
        /// Only the raw seconds are stored. StartTime converts them on every read through
        /// MatterTimestampHelper.FromEpochSeconds and then ToLocalTime when that returns a value,
        /// while a null result passes through as null.
        /// </summary>
        private uint startTime;

        /// <summary>
        /// Gets start time of the program.
        /// </summary>
        [NodeSetting(DisplayName = "Start Time", ReadOnly = true)]
        public DateTime? StartTime => MatterTimestampHelper.FromEpochSeconds(this.StartTimeRaw)?.ToLocalTime();

        /// <summary>
        /// Gets or sets end time of the program (UTC).
        /// </summary>
        [NodeSetting(ReadOnly = true, Hidden = true)]
        [JsonProperty("endTime")]
        [Browsable(false)]
        public uint EndTimeRaw
        {
            get => this.endTime;
            set
            {
                this.endTime = value;
                // The same pairing applies here: EndTime is computed from EndTimeRaw, so both
                // names are raised.
                this.OnPropertyChanged(nameof(this.EndTime));
                this.OnPropertyChanged(nameof(this.EndTimeRaw));
            }
        }

        private uint endTime;

        /// <summary>
        /// Gets end time of the program.
        /// </summary>
        [NodeSetting(DisplayName = "End Time", ReadOnly = true)]
        public DateTime? EndTime => MatterTimestampHelper.FromEpochSeconds(this.EndTimeRaw)?.ToLocalTime();

        /// <summary>
        /// Gets or sets title of the program.
        /// </summary>
        [NodeSetting(DisplayName = "Title", ReadOnly = true)]
        [JsonProperty("title")]
        public string Title
        {
            get => this.title;
            set
            {
                this.title = value;
                this.OnPropertyChanged(nameof(this.Summary));
                this.OnPropertyChanged(nameof(this.Title));
            }
        }

        private string title = string.Empty;

        /// <summary>
        /// Gets or sets subtitle of the program.
        /// </summary>
        [NodeSetting(DisplayName = "Subtitle", ReadOnly = true)]
        [JsonProperty("subtitle")]
        public string Subtitle
        {
            get => this.subtitle;
            set
            {
                this.subtitle = value;
                this.OnPropertyChanged(nameof(this.Subtitle));
            }
        }

        private string subtitle = string.Empty;

        /// <summary>
        /// Gets or sets description of the program.
        /// </summary>
        [NodeSetting(DisplayName = "Description", ReadOnly = true)]
        [JsonProperty("description")]
        public string Description
        {
            get => this.description;
            set
            {
                this.description = value;
                this.OnPropertyChanged(nameof(this.Description));
            }
        }

        private string description = string.Empty;

        /// <summary>
        /// Gets or sets list of languages the audio or closed captions are available (base on RFC-5646).
        /// </summary>
        [NodeSetting(DisplayName = "Audio Languages", ReadOnly = true)]
        [JsonProperty("audioLanguages")]
        public List<string> AudioLanguages
        {
            get => this.audioLanguages;
            set
            {
                this.audioLanguages = value;
                this.OnPropertyChanged(nameof(this.AudioLanguages));
            }
        }

        /// <summary>
        /// All five lists start empty, so a program without those attributes reports empty lists,
        /// not null. SetAttribute fills them in place through the getter rather than through the
        /// setter.
        /// </summary>
        private List<string> audioLanguages = new List<string>();

        /// <summary>
        /// Gets or sets list of components of ratings (base on RSS in an XML format or RFC-7901 in an JSON format).
        /// </summary>
        [NodeSetting(DisplayName = "Ratings", ReadOnly = true)]
        [JsonProperty("ratings")]
        public List<string> Ratings
        {
            get => this.ratings;
            set
            {
                this.ratings = value;
                this.OnPropertyChanged(nameof(this.Ratings));
            }
        }

        private List<string> ratings = new List<string>();

        /// <summary>
        /// Gets or sets url for the program's thumbnail image.
        /// </summary>
        [NodeSetting(DisplayName = "Thumbnail Url", ReadOnly = true)]
        [JsonProperty("thumbnailUrl")]
        public string ThumbnailUrl
        {
            get => this.thumbnailUrl;
            set
            {
                this.thumbnailUrl = value;
                this.OnPropertyChanged(nameof(this.ThumbnailUrl));
            }
        }

        private string thumbnailUrl = string.Empty;

        /// <summary>
        /// Gets or sets url for the program's poster image or banner art.
        /// </summary>
        [NodeSetting(DisplayName = "Poster Art Url", ReadOnly = true)]
        [JsonProperty("posterArtUrl")]
        public string PosterArtUrl
        {
            get => this.posterArtUrl;
            set
            {
                this.posterArtUrl = value;
                this.OnPropertyChanged(nameof(this.PosterArtUrl));
            }
        }

        private string posterArtUrl = string.Empty;

        /// <summary>
        /// Gets or sets url for data service with XML or JSON data.
        /// </summary>
        [NodeSetting(DisplayName = "Dvbi Url", ReadOnly = true)]
        [JsonProperty("dvbiUrl")]
        public string DvbiUrl
        {
            get => this.dvbiUrl;
            set
            {
                this.dvbiUrl = value;
                this.OnPropertyChanged(nameof(this.DvbiUrl));
            }
        }

        private string dvbiUrl = string.Empty;

        /// <summary>
        /// Gets or sets release date of the program. Format is YMD (e.g. 20201025).
        /// </summary>
        [NodeSetting(DisplayName = "Release Date", ReadOnly = true)]
        [JsonProperty("releaseDate")]
        public string ReleaseDate
        {
            get => this.releaseDate;
            set
            {
                this.releaseDate = value;
                this.OnPropertyChanged(nameof(this.ReleaseDate));
            }
        }

        private string releaseDate = string.Empty;

        /// <summary>
        /// Gets or sets text value that comes from the broadcaster, not available in USA TV metadata.
        /// </summary>
        [NodeSetting(DisplayName = "Parental Guidance Text", ReadOnly = true)]
        [JsonProperty("parentalGuidanceText")]
        public string ParentalGuidanceText
        {
            get => this.parentalGuidanceText;
            set
            {
                this.parentalGuidanceText = value;
                this.OnPropertyChanged(nameof(this.ParentalGuidanceText));
            }
        }

        private string parentalGuidanceText = string.Empty;

        /// <summary>
        /// Gets or sets flag that indicates if this program can be recorded (bitmap).
        /// </summary>
        [NodeSetting(DisplayName = "Recording Flag", ReadOnly = true)]
        [JsonProperty("recordingFlag")]
        public RecordingFlagBitmap RecordingFlag
        {
            get => this.recordingFlag;
            set
            {
                this.recordingFlag = value;
                this.OnPropertyChanged(nameof(this.RecordingFlag));
            }
        }

        private RecordingFlagBitmap recordingFlag;

        /// <summary>
        /// Gets or sets series information.
        /// </summary>
        [NodeSetting(DisplayName = "Series Info")]
        [JsonProperty("seriesInfo")]
        public SeriesInfoStruct SeriesInfo
        {
            get => this.seriesInfo;
            set
            {
                this.seriesInfo = value;
                this.OnPropertyChanged(nameof(this.SeriesInfo));
            }
        }

        private SeriesInfoStruct seriesInfo;

        /// <summary>
        /// Gets or sets category information.
        /// </summary>
        [NodeSetting(DisplayName = "Category List")]
        [JsonProperty("categoryList")]
        public List<ProgramCategoryStruct> CategoryList
        {
            get => this.categoryList;
            set
            {
                this.categoryList = value;
                this.OnPropertyChanged(nameof(this.CategoryList));
            }
        }

        private List<ProgramCategoryStruct> categoryList = new List<ProgramCategoryStruct>();

        /// <summary>
        /// Gets or sets cast information.
        /// </summary>
        [NodeSetting(DisplayName = "Cast List")]
        [JsonProperty("castList")]
        public List<ProgramCastStruct> CastList
        {
            get => this.castList;
            set
            {
                this.castList = value;
                this.OnPropertyChanged(nameof(this.CastList));
            }
        }

        private List<ProgramCastStruct> castList = new List<ProgramCastStruct>();

        /// <summary>
        /// Gets or sets optional array containing program content authentication information.
        /// </summary>
        [NodeSetting(DisplayName = "External ID List")]
        [JsonProperty("externalIDList")]
        public List<AdditionalInfoStruct> ExternalIDList
        {
            get => this.externalIDList;
            set
            {
                this.externalIDList = value;
                this.OnPropertyChanged(nameof(this.ExternalIDList));
            }
        }

        private List<AdditionalInfoStruct> externalIDList = new List<AdditionalInfoStruct>();

        /// <inheritdoc />
        protected override void SetAttribute(uint attributeId, object value)
        {
            // Each case converts the raw value to its property's type. An id outside 0 to 18
            // matches no case and is dropped without error.
            switch ((AttributeId)attributeId)
            {
                case AttributeId.Identifier:
                    // The direct cast needs value to be a CLR string or null, and null becomes an
                    // empty string. A JSON token or any other type throws InvalidCastException
                    // here, and the same holds for every text case below.
                    this.Identifier = (string)value ?? string.Empty;
                    break;
                
                case AttributeId.Channel:
                    // Unlike SeriesInfo, no null check is made here, and the cast value, null
                    // included, goes straight to the ChannelInfoStruct constructor.
                    this.Channel = new ChannelInfoStruct((JObject)value);
                    break;
                
                case AttributeId.StartTime:
                    // Convert.ToUInt32 yields 0 for null and throws OverflowException for a
                    // negative number or one above uint.MaxValue. EndTime below behaves the same
                    // way.
                    this.StartTimeRaw = Convert.ToUInt32(value);
                    break;
                
                case AttributeId.EndTime:
                    this.EndTimeRaw = Convert.ToUInt32(value);
                    break;
                
                case AttributeId.Title:
                    this.Title = (string)value ?? string.Empty;
                    break;
                
                case AttributeId.Subtitle:
                    this.Subtitle = (string)value ?? string.Empty;
                    break;
                
                case AttributeId.Description:
                    this.Description = (string)value ?? string.Empty;
                    break;
                
                case AttributeId.AudioLanguages:
                    // A null array is replaced by an empty JArray, so the loop runs zero times.
                    // Each element must be a JValue, and a null string inside it is stored as an
                    // empty string. Entries are added to the list already held, so applying this
                    // id twice keeps both sets: ["en"] followed by ["en","fr"] leaves three items.
                    // Adding through the getter bypasses the setter, so no AudioLanguages change
                    // notice is raised.
                    foreach (var item in (JArray)value ?? new JArray())
                    {
                        var jItem = (JValue)item;
                        this.AudioLanguages.Add(jItem.Value<string>() ?? string.Empty);
                    }
                    break;
                
                case AttributeId.Ratings:
                    // Follows the same pattern as AudioLanguages, appending each string element to
                    // Ratings.
                    foreach (var item in (JArray)value ?? new JArray())
                    {
                        var jItem = (JValue)item;
                        this.Ratings.Add(jItem.Value<string>() ?? string.Empty);
                    }
                    break;
                
                case AttributeId.ThumbnailUrl:
                    this.ThumbnailUrl = (string)value ?? string.Empty;
                    break;
                
                case AttributeId.PosterArtUrl:
                    this.PosterArtUrl = (string)value ?? string.Empty;
                    break;
                
                case AttributeId.DvbiUrl:
                    this.DvbiUrl = (string)value ?? string.Empty;
                    break;

                case AttributeId.ReleaseDate:
                    // The release date is stored exactly as received, and its YMD form is not
                    // checked here.
                    this.ReleaseDate = (string)value ?? string.Empty;
                    break;
                
                case AttributeId.ParentalGuidanceText:
                    this.ParentalGuidanceText = (string)value ?? string.Empty;
                    break;
                
                case AttributeId.RecordingFlag:
                    // The value must fit in a byte. Null gives a bitmap of 0, and a number above
                    // 255 throws OverflowException before the cast to the bitmap type.
                    this.RecordingFlag = (RecordingFlagBitmap)Convert.ToByte(value);
                    break;
                
                case AttributeId.SeriesInfo:
                    // A null value leaves SeriesInfo null rather than holding an empty struct, so
                    // readers must check for null before using it.
                    this.SeriesInfo = value != null ? new SeriesInfoStruct((JObject)value) : null;
                    break;
                
                case AttributeId.CategoryList:
                    // Each element is cast to JObject and parsed by the element type's own JObject
                    // constructor, and a non-object element throws InvalidCastException. As with
                    // the string lists, items are appended to the existing list, and no change
                    // notice is raised.
                    foreach (var item in (JArray)value ?? new JArray())
                    {
                        var programCategory = new ProgramCategoryStruct((JObject)item);
                        this.CategoryList.Add(programCategory);
                    }
                    break;
                
                case AttributeId.CastList:
                    // Builds cast entries the same way, one ProgramCastStruct per array element.
                    foreach (var item in (JArray)value ?? new JArray())
                    {
                        var programCast = new ProgramCastStruct((JObject)item);
                        this.CastList.Add(programCast);
                    }
                    break;

                case AttributeId.ExternalIDList:
                    // Builds external id entries the same way, one AdditionalInfoStruct per array
                    // element.
                    foreach (var item in (JArray)value ?? new JArray())
                    {
                        var additionalInfo = new AdditionalInfoStruct((JObject)item);
                        this.ExternalIDList.Add(additionalInfo);
                    }
                    break;
            }
        }
    }
}
