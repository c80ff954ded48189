/*
 * Stores a width, a height and a metric enum, and uses all three to build Summary. JSON enters
 * through the JObject constructor and the base class's ParseAttributes. SetAttribute converts ids
 * 0 and 1 to double and id 2 to a byte-backed MetricTypeEnum. Every setter notifies Summary
 * because each field appears in it.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Enums.ContentLauncher;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.ContentLauncher;

[Serializable]
public class DimensionStruct : StructBase
{
    private double _width;
    private double _height;
    private MetricTypeEnum _metric;

    public DimensionStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public DimensionStruct()
    {
    }

    public DimensionStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    /// <summary>
    /// Width 1920 and Height 1080 give "1920 x 1080" followed by the metric enum's name. The
    /// doubles are formatted with the current culture.
    /// </summary>
    protected override string Summary => $"{Width} x {Height} {Metric}";

    [NodeSetting(DisplayName = "Width", ReadOnly = true)]
    public double Width
    {
        get => _width;
        set
        {
            _width = value;
            OnPropertyChanged("Summary");
            OnPropertyChanged();
        }
    }

    [NodeSetting(DisplayName = "Height", ReadOnly = true)]
    public double Height
    {
        get => _height;
        set
        {
            _height = value;
            OnPropertyChanged("Summary");
            OnPropertyChanged();
        }
    }

    [NodeSetting(DisplayName = "Metric", ReadOnly = true)]
    public MetricTypeEnum Metric
    {
        get => _metric;
        set
        {
            _metric = value;
            OnPropertyChanged("Summary");
            OnPropertyChanged();
        }
    }

    protected override void SetAttribute(uint attributeId, object? value)
    {
        // Ids above 2 fall through and change nothing.
        switch ((AttributeId) attributeId)
        {
            case AttributeId.Width:
                Width = Convert.ToDouble(value);
                break;
            case AttributeId.Height:
                Height = Convert.ToDouble(value);
                break;
            case AttributeId.Metric:
                // The value first goes through Convert.ToByte, so 300 throws OverflowException.
                // The enum cast does not check range, so an undefined number such as 9 is stored
                // as-is.
                Metric = (MetricTypeEnum) Convert.ToByte(value);
                break;
        }
    }

    private enum AttributeId
    {
        Width = 0x0,
        Height = 0x1,
        Metric = 0x2,
    }
}
