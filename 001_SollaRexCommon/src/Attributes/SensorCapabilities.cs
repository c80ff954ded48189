using Newtonsoft.Json;
using System.Collections.Generic;

namespace SollaRex.Common.Attributes
{
    /// <summary>
    /// One sensor entry of the SensorState trait attributes; Name identifies the sensor and matches
    /// the name used in SensorStateNotification.
    /// </summary>
    public class SensorCapabilities
    {
        /// <summary>
        /// REQUIRED
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// OPTIONAL
        /// </summary>
        [JsonProperty("descriptiveCapabilities")]
        public SensorDescriptiveCapabilities DescriptiveCapabilities { get; set; }

        /// <summary>
        /// OPTIONAL
        /// </summary>
        [JsonProperty("numericCapabilities")]
        public SensorNumericCapabilities NumericCapabilities { get; set; }
    }

    /// <summary>
    /// Describes a sensor whose state is reported as one of a fixed set of named levels rather than
    /// a number.
    /// </summary>
    public class SensorDescriptiveCapabilities
    {
        /// <summary>
        /// Available States, in the order lowest to highest
        /// </summary>
        [JsonProperty("availableStates")]
        public List<string> AvailableStates { get; set; }
    }
    /// <summary>
    /// Describes a sensor that reports a numeric raw value; the unit string is sent as given, so it
    /// must be one the service recognizes.
    /// </summary>
    public class SensorNumericCapabilities
    {
        /// <summary>
        /// OPTIONAL, if NumericCapabilities is defined, RawValueUnit is also required to be defined
        /// Ref: https://developers.google.com/assistant/smarthome/traits/sensorstate#available-units-for-numeric-states
        /// </summary>
        [JsonProperty("rawValueUnit")]
        public string RawValueUnit { get; set; }
    }
}
