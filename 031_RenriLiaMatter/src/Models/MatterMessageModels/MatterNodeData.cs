/*
 * Maps a node record from snake_case JSON keys: the node id, the commissioning and last interview
 * times, the interview version, availability and bridge flags, a loosely typed attribute map and
 * nested lists of integer subscription paths.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.MatterMessageModels
{
    #region PUBLIC CLASSES

    public class MatterNodeData
    {
        #region PUBLIC PROPERTIES

        [JsonProperty(PropertyName = "node_id")]
        public ulong NodeId { get; set; }

        /// <summary>
        /// Its Kind comes from how Newtonsoft.Json parses the incoming text, not from the Utc in
        /// the property name.
        /// </summary>
        [JsonProperty(PropertyName = "date_commissioned")]
        public DateTime DateCommissionedUtc { get; set; }

        [JsonProperty(PropertyName = "last_interview")]
        public DateTime LastInterviewUtc { get; set; }

        [JsonProperty(PropertyName = "interview_version")]
        public int InterviewVersion { get; set; }

        [JsonProperty(PropertyName = "available")]
        public bool Available { get; set; }

        [JsonProperty(PropertyName = "is_bridge")]
        public bool IsBridge { get; set; }

        /// <summary>
        /// The values are untyped: Newtonsoft.Json fills object slots with primitives or JToken
        /// containers, so readers must convert them.
        /// </summary>
        [JsonProperty(PropertyName = "attributes")]
        public Dictionary<string, object?> Attributes { get; set; } = new Dictionary<string, object?>();

        [JsonProperty(PropertyName = "attribute_subscriptions")]
        public List<List<int>> AttributeSubscriptions { get; set; } = new List<List<int>>();

        #endregion
    }

    #endregion
}
