/*
 * Types that Newtonsoft.Json serializes into the discovery reply. The response wraps an event, the
 * payload lists discovered endpoints, and each endpoint carries its names, description, display
 * categories and capabilities.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ObdaLio.Common.Discovery
{
    /// <summary>
    /// Event is its only property and is written as "event".
    /// </summary>
    public class DiscoverResponse
    {
        [JsonProperty("event")]
        public AlexaEvent Event { get; set; }

        /// <summary>
        /// Fills the header of a discovery reply at construction, with payload version 3 and a new
        /// GUID as the message id for every instance.
        /// </summary>
        public DiscoverResponse()
        {
            Event = new AlexaEvent();
            Event.Header.Namespace = "Alexa.Discovery";
            Event.Header.Name = "Discover.Response";
            Event.Header.PayloadVersion = "3";
            Event.Header.MessageId = System.Guid.NewGuid().ToString();
        }
    }

    public class DiscoveryEndpoint : AlexaEndpoint
    {
        [JsonProperty("friendlyName")]
        public string FriendlyName { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("manufacturerName")]
        public string ManufacturerName { get; set; }

        [JsonProperty("displayCategories")]
        public List<AlexaDisplayCategory> DisplayCategories { get; set; }

        [JsonProperty("capabilities")]
        public List<AlexaCapability> Capabilities { get; set; }

        /// <summary>
        /// Stores the given lists as references without copying them, and starts each endpoint with
        /// an empty cookie dictionary.
        /// </summary>
        public DiscoveryEndpoint(string endpointId, string manufacturerName, string friendlyName, string description,
            List<AlexaDisplayCategory> displayCategories, List<AlexaCapability> capabilities)
        {
            EndpointId = endpointId;
            ManufacturerName = manufacturerName;
            DisplayCategories = displayCategories;
            Capabilities = capabilities;
            Cookie = new Dictionary<string, string>();
            if (description.Length > 128)
                Description = description.Substring(0, 127);
            else
                Description = description;
            Regex rx = new Regex("^[a-zA-Z0-9 ]*$");
            if (rx.IsMatch(friendlyName))
                FriendlyName = "Invalid Name";
            if (friendlyName.Length > 128)
            {
                FriendlyName = friendlyName.Substring(0, 127);
                return;
            }
            FriendlyName = friendlyName;

        }
    }

    public class DiscoveryPayload
    {
        [JsonProperty("endpoints")]
        public List<DiscoveryEndpoint> Endpoints { get; set; }

        /// <summary>
        /// Starts with an empty list so endpoints can be added right away.
        /// </summary>
        public DiscoveryPayload()
        {
            Endpoints = new List<DiscoveryEndpoint>();
        }
    }
}
