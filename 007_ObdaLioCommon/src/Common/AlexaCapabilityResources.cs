using System.Collections.Generic;
using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>The names Alexa uses for a capability instance or a mode.</summary>
    public class AlexaCapabilityResources
    {
        public AlexaCapabilityResources()
        {
            FriendlyNames = new List<AlexaFriendlyName>();
        }

        [JsonProperty("friendlyNames")]
        public List<AlexaFriendlyName> FriendlyNames { get; set; }
    }
}
