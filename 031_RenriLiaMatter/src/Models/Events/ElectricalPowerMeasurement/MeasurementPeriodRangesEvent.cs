/*
 * Carries the list of measurement ranges reported in one event; the list starts empty, so an
 * absent "ranges" key yields zero items instead of null.
 */
using RenriLia.Matter.Models.Structs.ElectricalPowerMeasurement;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenriLia.Matter.Models.Events.ElectricalPowerMeasurement
{
    public class MeasurementPeriodRangesEvent
    {
        [JsonProperty("ranges")]
        public List<MeasurementRangeStruct> Ranges { get; set; } = new();
    }
}
