/*
 * One shape serves every directive and event: each interface fills only the members it uses, and
 * ItemNullValueHandling.Ignore leaves the rest out of the JSON. The numbers and flags are nullable
 * types (int?, bool?, double?) so that this works for them; a plain int that was never set would
 * be written as 0. When a directive is read, any member Alexa did not send stays null, so a
 * handler can tell an absolute value from a delta by which of the two is non-null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ObdaLio.Common.Discovery;

namespace ObdaLio.Common
{
    /// <summary>
    /// Payload of a directive (the arguments each interface reads) or of an event (discovered
    /// endpoints, error type and message, cause and time of a scene activation). Members left
    /// null are not sent.
    /// </summary>
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class AlexaPayload
    {
        [JsonProperty("endpoints")]
        public List<DiscoveryEndpoint> Endpoints { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("cause")]
        public AlexaCause Cause { get; set; }

        /// <summary>
        /// The timestamp is a string, so the caller sets its format.
        /// </summary>
        [JsonProperty("timestamp")]
        public string Timestamp { get; set; }

        [JsonProperty("change")]
        public AlexaChange Change { get; set; }

        /// <summary>
        /// Each absolute value and its delta are separate members: brightness and brightnessDelta,
        /// powerLevel and powerLevelDelta, percentage and percentageDelta.
        /// </summary>
        [JsonProperty("brightness")]
        public int? Brightness { get; set; }

        [JsonProperty("brightnessDelta")]
        public int? BrightnessDelta { get; set; }

        [JsonProperty("powerLevel")]
        public int? PowerLevel { get; set; }

        [JsonProperty("powerLevelDelta")]
        public int? PowerLevelDelta { get; set; }

        [JsonProperty("percentage")]
        public int? Percentage { get; set; }

        [JsonProperty("percentageDelta")]
        public int? PercentageDelta { get; set; }

        [JsonProperty("colorTemperatureInKelvin")]
        public int? ColorTemperatureInKelvin { get; set; }

        [JsonProperty("color")]
        public AlexaColor Color { get; set; }

        [JsonProperty("volume")]
        public int? Volume { get; set; }

        [JsonProperty("mute")]
        public bool? Mute { get; set; }

        [JsonProperty("targetSetpoint")]
        public AlexaTemperatureValue TargetSetpoint { get; set; }

        [JsonProperty("lowerSetpoint")]
        public AlexaTemperatureValue LowerSetpoint { get; set; }

        [JsonProperty("upperSetpoint")]
        public AlexaTemperatureValue UpperSetpoint { get; set; }

        [JsonProperty("targetSetpointDelta")]
        public AlexaTemperatureValue TargetSetpointDelta { get; set; }

        /// <summary>
        /// The mode is wrapped in AlexaValue, so it is written as an object with a value key rather
        /// than a bare string.
        /// </summary>
        [JsonProperty("thermostatMode")]
        public AlexaValue ThermostatMode { get; set; }

        [JsonProperty("input")]
        public string Input { get; set; }

        /// <summary>
        /// The mode is a string and its delta is an int?, so a step such as -1 moves through an
        /// ordered mode list.
        /// </summary>
        [JsonProperty("mode")]
        public string Mode { get; set; }

        [JsonProperty("modeDelta")]
        public int? ModeDelta { get; set; }

        [JsonProperty("channel")]
        public AlexaChannel Channel { get; set; }

        [JsonProperty("channelCount")]
        public int? ChannelCount { get; set; }

        /// <summary>
        /// These are double?, unlike the int? members, so fractional range values pass through
        /// without rounding.
        /// </summary>
        [JsonProperty("rangeValue")]
        public double? RangeValue { get; set; }

        [JsonProperty("rangeValueDelta")]
        public double? RangeValueDelta { get; set; }

        /// <summary>
        /// This band list is separate from the configuration's supported bands, and each entry
        /// carries its own level or delta.
        /// </summary>
        [JsonProperty("bands")]
        public List<AlexaEqualizerBand> Bands { get; set; }

        [JsonProperty("armState")]
        public string ArmState { get; set; }
    }
}
