/*
 * Holds the bounds that Newtonsoft.Json writes as rotationDegreesMin and rotationDegreesMax; the
 * constructor stores both doubles unchanged.
 */
using Newtonsoft.Json;

namespace SollaRex.Common.Attributes
{
    /// <summary>Angles a Rotation trait supports, in degrees.</summary>
    public class RotationDegreesRange
    {
        /// <summary>
        /// Callers must pass min before max, because nothing here swaps or checks them.
        /// </summary>
        public RotationDegreesRange(double min, double max)
        {
            RotationDegreesMin = min;
            RotationDegreesMax = max;
        }

        [JsonProperty("rotationDegreesMin")]
        public double RotationDegreesMin { get; set; }

        [JsonProperty("rotationDegreesMax")]
        public double RotationDegreesMax { get; set; }
    }
}
