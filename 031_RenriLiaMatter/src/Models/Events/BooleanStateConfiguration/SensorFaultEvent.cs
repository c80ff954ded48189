/*
 * Holds a sensor fault event carrying a SensorFaultBitmap from the sensorFault key.
 */
using Newtonsoft.Json;
using RenriLia.Matter.Models.Bitmaps.BooleanStateConfiguration;

namespace RenriLia.Matter.Models.Events.BooleanStateConfiguration;

public class SensorFaultEvent
{
    [JsonProperty("sensorFault")]
    public SensorFaultBitmap SensorFault { get; set; }
}
