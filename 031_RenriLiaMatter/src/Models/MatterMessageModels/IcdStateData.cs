/*
 * Maps a state record from snake_case JSON keys. The supported, lit_supported and registered flags
 * are plain bools that read as false when absent. Awake, available and next_expected_checkin are
 * nullable and stay null when absent. The operating mode is kept as text, defaulting to empty.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.MatterMessageModels
{
    #region PUBLIC CLASSES

    public class IcdStateData
    {
        #region PUBLIC PROPERTIES

        [JsonProperty(PropertyName = "supported")]
        public bool Supported { get; set; }

        [JsonProperty(PropertyName = "lit_supported")]
        public bool LitSupported { get; set; }

        [JsonProperty(PropertyName = "registered")]
        public bool Registered { get; set; }

        [JsonProperty(PropertyName = "awake")]
        public bool? Awake { get; set; }

        [JsonProperty(PropertyName = "available")]
        public bool? Available { get; set; }

        [JsonProperty(PropertyName = "operating_mode")]
        public string OperatingMode { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "next_expected_checkin")]
        public long? NextExpectedCheckin { get; set; }

        #endregion
    }

    #endregion
}
