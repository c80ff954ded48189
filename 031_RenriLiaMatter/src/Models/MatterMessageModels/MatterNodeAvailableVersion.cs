/*
 * Maps an available software version record from snake_case JSON keys: vendor and product ids, a
 * version number with its display string, descriptive text fields, and a minimum and a maximum
 * applicable version. Integer fields read as zero when absent, and strings default to empty.
 */
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.MatterMessageModels
{
    #region PUBLIC CLASSES

    public class MatterNodeAvailableVersion
    {
        #region PUBLIC PROPERTIES

        [JsonProperty(PropertyName = "vid")]
        public int Vid { get; set; }

        [JsonProperty(PropertyName = "pid")]
        public int Pid { get; set; }

        [JsonProperty(PropertyName = "software_version")]
        public int SoftwareVersion { get; set; }

        [JsonProperty(PropertyName = "software_version_string")]
        public string SoftwareVersionString { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "firmware_information")]
        public string FirmwareInformation { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "release_notes_url")]
        public string ReleaseNotesUrl { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "update_source")]
        public string UpdateSource { get; set; } = string.Empty;

        /// <summary>
        /// The minimum and maximum are stored independently; nothing here checks that the minimum
        /// does not exceed the maximum.
        /// </summary>
        [JsonProperty(PropertyName = "min_applicable_software_version")]
        public int MinApplicableSoftwareVersion { get; set; }

        [JsonProperty(PropertyName = "max_applicable_software_version")]
        public int MaxApplicableSoftwareVersion { get; set; }

        #endregion
    }

    #endregion
}
