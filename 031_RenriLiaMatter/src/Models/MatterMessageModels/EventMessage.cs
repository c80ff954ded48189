/*
 * Holds an event name and its payload as an unparsed JToken, so this type fixes no payload shape;
 * Data stays null when the key is absent.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.MatterMessageModels
{
    #region PUBLIC CLASSES

    public class EventMessage
    {
        #region PUBLIC PROPERTIES

        [JsonProperty(PropertyName = "event")]
        public string Event { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "data")]
        public JToken? Data { get; set; }

        #endregion
    }

    #endregion
}
