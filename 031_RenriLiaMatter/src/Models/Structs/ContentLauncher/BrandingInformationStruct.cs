/*
 * Carries a provider name plus five optional style blocks: background, logo, progress bar, splash
 * and watermark. The JObject constructor hands the JSON to the base class's ParseAttributes.
 * SetAttribute stores the name directly and builds each style block as a nested
 * StyleInformationStruct from its own JObject. That nested struct in turn builds a
 * DimensionStruct, so one call can parse three levels of objects. Only ProviderName affects
 * Summary.
 */
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.ContentLauncher;

[Serializable]
public class BrandingInformationStruct : StructBase
{
    private string _providerName = string.Empty;
    /// <summary>
    /// Each style field stays null until its attribute arrives with a non-null value.
    /// </summary>
    private StyleInformationStruct? _background;
    private StyleInformationStruct? _logo;
    private StyleInformationStruct? _progressBar;
    private StyleInformationStruct? _splash;
    private StyleInformationStruct? _waterMark;

    public BrandingInformationStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public BrandingInformationStruct()
    {
    }

    public BrandingInformationStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    protected override string Summary => ProviderName;

    [NodeSetting(DisplayName = "Provider Name", ReadOnly = true)]
    public string ProviderName
    {
        get => _providerName;
        set
        {
            _providerName = value;
            OnPropertyChanged("Summary");
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Unlike the scalar properties, the nested style properties carry no ReadOnly flag in their
    /// NodeSetting.
    /// </summary>
    [NodeSetting(DisplayName = "Background")]
    public StyleInformationStruct? Background
    {
        get => _background;
        set
        {
            _background = value;
            OnPropertyChanged();
        }
    }

    [NodeSetting(DisplayName = "Logo")]
    public StyleInformationStruct? Logo
    {
        get => _logo;
        set
        {
            _logo = value;
            OnPropertyChanged();
        }
    }

    [NodeSetting(DisplayName = "Progress Bar")]
    public StyleInformationStruct? ProgressBar
    {
        get => _progressBar;
        set
        {
            _progressBar = value;
            OnPropertyChanged();
        }
    }

    [NodeSetting(DisplayName = "Splash")]
    public StyleInformationStruct? Splash
    {
        get => _splash;
        set
        {
            _splash = value;
            OnPropertyChanged();
        }
    }

    [NodeSetting(DisplayName = "WaterMark")]
    public StyleInformationStruct? WaterMark
    {
        get => _waterMark;
        set
        {
            _waterMark = value;
            OnPropertyChanged();
        }
    }

    protected override void SetAttribute(uint attributeId, object? value)
    {
        // Ids 0 to 5 are handled, and any other id leaves the object as it was.
        switch ((AttributeId) attributeId)
        {
            case AttributeId.ProviderName:
                // A null value becomes an empty string, and a non-string value throws
                // InvalidCastException.
                ProviderName = (string?) value ?? string.Empty;
                break;
            case AttributeId.Background:
                // A null value clears the block to null. Anything that is not a JObject throws
                // InvalidCastException before the property is touched. The new struct parses its
                // own attributes in its constructor.
                Background = value != null ? new StyleInformationStruct((JObject) value) : null;
                break;
            case AttributeId.Logo:
                Logo = value != null ? new StyleInformationStruct((JObject)value) : null;
                break;
            case AttributeId.ProgressBar:
                ProgressBar = value != null ? new StyleInformationStruct((JObject)value) : null;
                break;
            case AttributeId.Splash:
                Splash = value != null ? new StyleInformationStruct((JObject)value) : null;
                break;
            case AttributeId.WaterMark:
                // Each assignment replaces the previous style object outright rather than merging
                // into it.
                WaterMark = value != null ? new StyleInformationStruct((JObject)value) : null;
                break;
        }
    }

    private enum AttributeId
    {
        ProviderName = 0x0,
        Background = 0x1,
        Logo = 0x2,
        ProgressBar = 0x3,
        Splash = 0x4,
        WaterMark = 0x5
    } 
}
