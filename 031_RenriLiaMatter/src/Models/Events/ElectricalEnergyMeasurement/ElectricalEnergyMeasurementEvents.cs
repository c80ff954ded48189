/*
 * Two event shapes that carry the same pair of energy readings, imported and exported: one for
 * cumulative totals and one for periodic totals. Their members are identical, so only the type
 * tells a handler which kind of total it received.
 */
using RenriLia.Matter.Models.Structs.ElectricalEnergyMeasurement;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Events.ElectricalEnergyMeasurement
{
    public class CumulativeEnergyMeasuredEvent
    {
        [JsonProperty("energyImported")]
        public EnergyMeasurementStruct EnergyImported { get; set; }

        [JsonProperty("energyExported")]
        public EnergyMeasurementStruct EnergyExported { get; set; }
    }

    public class PeriodicEnergyMeasuredEvent
    {
        [JsonProperty("energyImported")]
        public EnergyMeasurementStruct EnergyImported { get; set; }

        [JsonProperty("energyExported")]
        public EnergyMeasurementStruct EnergyExported { get; set; }
    }
}
