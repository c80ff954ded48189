using System.Collections.Generic;
using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>
    /// One capability of a discovered endpoint: an Alexa interface with its properties and, where
    /// the interface has them, configuration, resources, semantics and supported operations.
    /// Members left null are not sent.
    /// </summary>
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class AlexaCapability
    {
        public AlexaCapability(string interfaceName)
        {
            Type = "AlexaInterface";
            Interface = interfaceName;
            Version = "3";
            Properties = new AlexaCapabilityProperties();
        }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("interface")]
        public string Interface { get; set; }

        [JsonProperty("instance")]
        public string Instance { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("properties")]
        public AlexaCapabilityProperties Properties { get; set; }

        /// <summary>For event sources (doorbell), which have no properties of their own.</summary>
        [JsonProperty("proactivelyReported")]
        public bool? ProactivelyReported { get; set; }

        [JsonProperty("supportsDeactivation")]
        public bool? SupportsDeactivation { get; set; }

        [JsonProperty("capabilityResources")]
        public AlexaCapabilityResources CapabilityResources { get; set; }

        [JsonProperty("configuration")]
        public AlexaConfiguration Configuration { get; set; }

        [JsonProperty("configurations")]
        public AlexaConfigurations Configurations { get; set; }

        [JsonProperty("semantics")]
        public AlexaSemantics Semantics { get; set; }

        [JsonProperty("supportedOperations")]
        public List<string> SupportedOperations { get; set; }

        [JsonProperty("inputs")]
        public List<AlexaInput> Inputs { get; set; }
    }
}
