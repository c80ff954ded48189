/*
 * Holds one harmonic entry: an order byte and a measurement scaled from an integer in thousandths
 * to a double. Values arrive by numeric id through SetAttribute, and each setter also announces
 * Summary, which shows both fields.
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.ElectricalPowerMeasurement;

/// <summary>
/// Represents a harmonic measurement of a specific order.
/// </summary>
[Serializable]
public class HarmonicMeasurementStruct : StructBase
{
    private byte _order;
    private double _measurement;

    public HarmonicMeasurementStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public HarmonicMeasurementStruct() : base() { }

    public HarmonicMeasurementStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <summary>
    /// Id 0 sets Order and id 1 sets Measurement; any other id falls through the switch and is
    /// ignored.
    /// </summary>
    private enum AttributeId
    {
        Order = 0,
        Measurement = 1
    }


    protected override string Summary => $"Order {Order} / {Measurement}";

    [NodeSetting(DisplayName = "Order", ReadOnly = true)]
    public byte Order
    {
        get => _order;
        set
        {
            _order = value; OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(Order));
        }
    }

    [NodeSetting(DisplayName = "Measurement", ReadOnly = true, Description = "Harmonic current in Amperes (A) for harmonic currents, or phase in degrees for harmonic phases.")]
    public double Measurement
    {
        get => _measurement;
        set
        {
            _measurement = value; OnPropertyChanged(nameof(Summary)); OnPropertyChanged(nameof(Measurement));
        }
    }

    protected override void SetAttribute(uint attributeId, object value)
    {
        var attribute = (AttributeId)attributeId;
        switch (attribute)
        {
            case AttributeId.Order:
                // Convert.ToByte throws OverflowException for a value above 255 or below 0.
                Order = Convert.ToByte(value);
                break;
            case AttributeId.Measurement:
                // Dividing by 1000.0 rather than 1000 keeps the fraction: a raw 2500 becomes 2.5,
                // and a raw -150 becomes -0.15.
                Measurement = Convert.ToInt64(value) / 1000.0; //convert to Amperes
                break;
        }
    }
}
