using System;
using Newtonsoft.Json;

namespace ObdaLio.Common
{
    /// <summary>One reported property of an endpoint: interface, name, value and when it was read.</summary>
    public class AlexaProperty
    {
        [JsonProperty("namespace")]
        public string Namespace { get; set; }

        /// <summary>Instance of a multi-instance interface (Range/Mode controller); else not sent.</summary>
        [JsonProperty("instance", NullValueHandling = NullValueHandling.Ignore)]
        public string Instance { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("value")]
        public object Value { get; set; }

        [JsonProperty("timeOfSample")]
        public string TimeOfSample { get; set; }

        [JsonProperty("uncertaintyInMilliseconds")]
        public int UncertaintyInMilliseconds { get; set; }

        /// <summary>Sets the value and stamps it with the current UTC time.</summary>
        public void UpdateValue(object value)
        {
            Value = value;
            TimeOfSample = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.ffZ");
            UncertaintyInMilliseconds = 0;
        }
    }
}
