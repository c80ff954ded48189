using Newtonsoft.Json;

namespace SollaRex.Common.Attributes
{
    /// <summary>What an ObjectDetection notification saw: the number of unclassified objects.</summary>
    public class ObjectDetectionObjects
    {
        [JsonProperty("unclassified")]
        public int Unclassified { get; set; }
    }
}
