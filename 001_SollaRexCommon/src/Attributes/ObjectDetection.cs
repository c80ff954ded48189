/*
 * Builds an ObjectDetection notification body with fixed content: one unclassified object and
 * priority 0, stamped at construction.
 */
using System;
using Newtonsoft.Json;

namespace SollaRex.Common.Attributes
{
    /// <summary>
    /// The ObjectDetection notification: one unclassified object detected now.
    /// </summary>
    public class ObjectDetection
    {
        public ObjectDetection()
        {
            Objects = new ObjectDetectionObjects { Unclassified = 1 };
            Priority = 0;
            // Milliseconds since the Unix epoch in UTC, taken when the object is created rather
            // than when it is sent.
            DetectionTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        [JsonProperty("objects")]
        public ObjectDetectionObjects Objects { get; set; }

        [JsonProperty("priority")]
        public int Priority { get; set; }

        [JsonProperty("detectionTimestamp")]
        public long DetectionTimestamp { get; set; }
    }
}
