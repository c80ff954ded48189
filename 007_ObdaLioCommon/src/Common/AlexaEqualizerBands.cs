/*
 * The constructor fixes the level range and starts an empty band list, and each AddBand call
 * appends one entry.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ObdaLio.Common.Enums;

namespace ObdaLio.Common
{
    /// <summary>The bands an Equalizer controller supports and the range of their levels.</summary>
    public class AlexaEqualizerBands
    {
        public AlexaEqualizerBands(int minimum, int maximum)
        {
            Supported = new List<AlexaEqualizerBand>();
            Range = new AlexaEqualizerRange { Minimum = minimum, Maximum = maximum };
        }

        [JsonProperty("supported")]
        public List<AlexaEqualizerBand> Supported { get; set; }

        [JsonProperty("range")]
        public AlexaEqualizerRange Range { get; set; }

        public void AddBand(AlexaSupportedEqualizerBands band)
        {
            // The enum member's name becomes the band name sent to Alexa. There is no duplicate
            // check, so adding one band twice lists it twice.
            Supported.Add(new AlexaEqualizerBand { Name = band.ToString() });
        }
    }
}
