using System.Collections.Generic;
using BOSCommon.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SollaRex.Common.Enums;

namespace SollaRex.Common.Data
{
    /// <summary>
    /// One device as Google Smart Home sees it: the entry of a SYNC answer (id, type, traits, name,
    /// attributes) and, in QUERY and EXECUTE requests, the device a command is for (id, customData).
    /// </summary>
    public class GoogleDevice
    {
        public GoogleDevice()
        {
            Traits = new List<string>();
        }

        /// <summary>
        /// A SYNC entry; the licence's access id and the Devices group name go into customData, so
        /// the cloud can route the device's requests back to this server and group.
        /// </summary>
        public GoogleDevice(string id, DeviceTypes type, string name, string accessId, string groupName) : this()
        {
            Id = id;
            Type = EnumHelper.GetEnumDescription(type);
            Name = new GoogleDeviceName { Name = name };
            WillReportState = true;
            CustomData = new JObject { ["accessId"] = accessId, ["groupName"] = groupName };
        }

        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>Google's device type ("action.devices.types.LIGHT").</summary>
        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public string Type { get; set; }

        [JsonProperty("traits", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> Traits { get; set; }

        [JsonProperty("name", NullValueHandling = NullValueHandling.Ignore)]
        public GoogleDeviceName Name { get; set; }

        /// <summary>True when the server pushes state changes itself (Report State).</summary>
        [JsonProperty("willReportState")]
        public bool WillReportState { get; set; }

        /// <summary>True when the device sends notifications (object detection, sensor states).</summary>
        [JsonProperty("notificationSupportedByAgent", NullValueHandling = NullValueHandling.Ignore)]
        public bool? NotificationSupportedByAgent { get; set; }

        [JsonProperty("attributes", NullValueHandling = NullValueHandling.Ignore)]
        public JObject Attributes { get; set; }

        [JsonProperty("customData", NullValueHandling = NullValueHandling.Ignore)]
        public JObject CustomData { get; set; }

        /// <summary>Adds a trait once.</summary>
        public void AddTrait(string trait)
        {
            if (!Traits.Contains(trait))
            {
                Traits.Add(trait);
            }
        }

        /// <summary>Adds or replaces an attribute.</summary>
        public void AddAttribute(string name, JToken value)
        {
            if (Attributes == null)
            {
                Attributes = new JObject();
            }
            Attributes[name] = value;
        }
    }
}
