/*
 * The constructor starts Supported as an empty list, so callers can add property entries without a
 * null check.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ObdaLio.Common.Properties;

namespace ObdaLio.Common
{
    /// <summary>The properties a capability reports and how (on request, proactively).</summary>
    public class AlexaCapabilityProperties
    {
        public AlexaCapabilityProperties()
        {
            Supported = new List<AlexaSupportedProperty>();
        }

        [JsonProperty("supported")]
        public List<AlexaSupportedProperty> Supported { get; set; }

        /// <summary>
        /// These are plain bools, so both are sent as false unless set.
        /// </summary>
        [JsonProperty("proactivelyReported")]
        public bool ProactivelyReported { get; set; }

        [JsonProperty("retrievable")]
        public bool Retrievable { get; set; }
    }
}
