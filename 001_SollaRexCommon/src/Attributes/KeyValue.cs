using System.Collections.Generic;
using Newtonsoft.Json;

namespace SollaRex.Common.Attributes
{
    /// <summary>An input of an InputSelector trait (availableInputs): its key and names per language.</summary>
    public class KeyValue
    {
        public KeyValue()
        {
            NameValues = new List<NameValue>();
        }

        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("names")]
        public List<NameValue> NameValues { get; set; }
    }
}
