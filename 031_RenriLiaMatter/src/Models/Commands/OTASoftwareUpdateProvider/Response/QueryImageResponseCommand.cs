/*
 * Response model for an image query, read through Newtonsoft.Json from camel-case keys such as
 * status, imageURI and updateToken.
 */
using RenriLia.Matter.Models.Enums.OTASoftwareUpdateProvider;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.OTASoftwareUpdateProvider.Response
{
    public class QueryImageResponseCommand
    {
        [JsonProperty("status")]
        public OTAStatus Status { get; set; }
        [JsonProperty("delayedActionTime")]
        public uint DelayedActionTime { get; set; }
        /// <summary>
        /// Every string property starts empty, so any string key missing from the response reads as
        /// empty; numbers default to zero and UserConsentNeeded to false.
        /// </summary>
        [JsonProperty("imageURI")]
        public string ImageURI { get; set; } = string.Empty;
        [JsonProperty("softwareVersion")]
        public uint SoftwareVersion { get; set; }
        [JsonProperty("softwareVersionString")]
        public string SoftwareVersionString { get; set; } = string.Empty;
        [JsonProperty("updateToken")]
        public string UpdateToken { get; set; } = string.Empty;
        [JsonProperty("userConsentNeeded")]
        public bool UserConsentNeeded { get; set; }
        [JsonProperty("metadataForRequestor")]
        public string MetadataForRequestor { get; set; } = string.Empty;
    }
}
