/*
 * Represents a semantic tag made of an optional manufacturer code, a namespace id, a tag byte and
 * an optional label, and builds a readable TagName from them. SetAttribute converts raw values for
 * ids 0 to 3 into the properties. Each setter raises notifications for TagName and Summary,
 * because both are computed from the fields on every read. TagName picks the tag enum that matches
 * NamespaceId and looks Tag up in it. It falls back to the label or raw numbers when no name is
 * found.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.SemanticTags;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.Descriptor
{
    [Serializable]
    public class SemanticTagStruct : StructBase
{
    private enum AttributeId
    {
        MfgCode = 0,
        NamespaceId = 1,
        Tag = 2,
        Label = 3,
    }
        
    /// <summary>
    /// Null means no manufacturer code was given; both null and 0 count as a standard tag.
    /// </summary>
    private ushort? _mfgCode;
    private SemanticTagNamespace _namespaceId;
    private byte _tag;
    private string? _label;

    public SemanticTagStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public SemanticTagStruct() : base()
    {
    }

    public SemanticTagStruct(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    /// <summary>
    /// Summary is the resolved tag name, so it changes whenever any of the four fields changes.
    /// </summary>
    protected override string Summary => TagName;

    [NodeSetting(DisplayName = "Mfg Code", ReadOnly = true)]
    public ushort? MfgCode
    {
        get => _mfgCode;
        set
        {
            _mfgCode = value;
            OnPropertyChanged(nameof(TagName));
            OnPropertyChanged(nameof(Summary));
            // IsManufacturerSpecific depends only on MfgCode, so only this setter announces it.
            OnPropertyChanged(nameof(IsManufacturerSpecific));
            OnPropertyChanged(nameof(MfgCode));
        }
    }

    [NodeSetting(DisplayName = "Namespace Id", ReadOnly = true)]
    public SemanticTagNamespace NamespaceId
    {
        get => _namespaceId;
        set
        {
            _namespaceId = value;
            OnPropertyChanged(nameof(TagName));
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(NamespaceId));
        }
    }

    [NodeSetting(DisplayName = "Tag", ReadOnly = true)]
    public byte Tag
    {
        get => _tag;
        set
        {
            _tag = value;
            OnPropertyChanged(nameof(TagName));
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(Tag));
        }
    }

    [NodeSetting(DisplayName = "Label", ReadOnly = true)]
    public string? Label
    {
        get => _label;
        set
        {
            _label = value;
            OnPropertyChanged(nameof(TagName));
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(Label));
        }
    }

    /// <summary>
    /// Computed on each read rather than stored, so it never goes stale after a setter runs.
    /// </summary>
    [NodeSetting(DisplayName = "Tag Name", Description = "Human readable name of the tag, resolved from its namespace.", ReadOnly = true)]
    public string TagName => GetTagName();

    /// <summary>
    /// A tag is manufacturer specific when it carries a non-zero manufacturer code.
    /// </summary>
    private bool IsManufacturerSpecific => MfgCode is not null and not 0;

    /// <summary>
    /// A manufacturer-specific tag skips the enum lookup entirely. Without an enum name, the label
    /// is used alone, or else a raw text. For example, MfgCode 4937 and Tag 3 with no label give
    /// "Mfg:4937 / Tag:3". A standard tag whose enum name is found and whose label is "Upper" gives
    /// that name followed by " (Upper)".
    /// </summary>
    private string GetTagName()
    {
        var enumName = IsManufacturerSpecific
            ? string.Empty
            : GetTagEnumName();

        if (string.IsNullOrEmpty(enumName))
        {
            if (!string.IsNullOrEmpty(Label))
                return Label;
            // Standard tags with an unlisted namespace or an undefined tag land here; NamespaceId
            // prints as its enum name, or as a number when it has none.
            return IsManufacturerSpecific
                ? $"Mfg:{MfgCode} / Tag:{Tag}"
                : $"NamespaceId:{NamespaceId} / Tag:{Tag}";
        }

        return !string.IsNullOrEmpty(Label)
            ? $"{enumName} ({Label})"
            : enumName;
    }

    /// <summary>
    /// Each listed namespace has its own tag enum; any other namespace yields an empty string,
    /// which GetTagName treats the same as an undefined tag.
    /// </summary>
    private string GetTagEnumName()
    {
        return NamespaceId switch
        {
            SemanticTagNamespace.CommonClosure => GetTagEnumName<CommonClosureTag>(),
            SemanticTagNamespace.CommonCompassDirection => GetTagEnumName<CompassDirectionTag>(),
            SemanticTagNamespace.CommonCompassLocation => GetTagEnumName<CompassLocationTag>(),
            SemanticTagNamespace.CommonDirection => GetTagEnumName<DirectionTag>(),
            SemanticTagNamespace.CommonLevel => GetTagEnumName<LevelTag>(),
            SemanticTagNamespace.CommonLocation => GetTagEnumName<LocationTag>(),
            SemanticTagNamespace.CommonNumber => GetTagEnumName<NumberTag>(),
            SemanticTagNamespace.CommonPosition => GetTagEnumName<PositionTag>(),
            SemanticTagNamespace.ElectricalMeasurement => GetTagEnumName<ElectricalMeasurementTag>(),
            SemanticTagNamespace.CommodityTariffChronology => GetTagEnumName<CommodityTariffChronologyTag>(),
            SemanticTagNamespace.CommodityTariffCommodity => GetTagEnumName<CommodityTariffCommodityTag>(),
            SemanticTagNamespace.Laundry => GetTagEnumName<LaundryTag>(),
            SemanticTagNamespace.PowerSource => GetTagEnumName<PowerSourceTag>(),
            SemanticTagNamespace.CommonArea => GetTagEnumName<AreaTypeTag>(),
            SemanticTagNamespace.CommonLandmark => GetTagEnumName<LandmarkTag>(),
            SemanticTagNamespace.CommonRelativePosition => GetTagEnumName<RelativePositionTag>(),
            SemanticTagNamespace.CommodityTariffFlow => GetTagEnumName<CommodityTariffFlowTag>(),
            SemanticTagNamespace.Refrigerator => GetTagEnumName<RefrigeratorTag>(),
            SemanticTagNamespace.RoomAirConditioner => GetTagEnumName<RoomAirConditionerTag>(),
            SemanticTagNamespace.Switches => GetTagEnumName<SwitchesTag>(),
            SemanticTagNamespace.Closure => GetTagEnumName<ClosureTag>(),
            SemanticTagNamespace.ClosurePanel => GetTagEnumName<ClosurePanelTag>(),
            SemanticTagNamespace.ClosureCovering => GetTagEnumName<ClosureCoveringTag>(),
            SemanticTagNamespace.ClosureWindow => GetTagEnumName<ClosureWindowTag>(),
            SemanticTagNamespace.ClosureCabinet => GetTagEnumName<ClosureCabinetTag>(),
            _ => string.Empty
        };
    }

    /// <summary>
    /// Returns the member name of TTag whose value equals Tag, or an empty string when Tag is not a
    /// named member.
    /// </summary>
    private string GetTagEnumName<TTag>() where TTag : Enum
    {
        if (!Enum.IsDefined(typeof(TTag), Tag))
            return string.Empty;

        return Enum.ToObject(typeof(TTag), Tag).ToString()!;
    }
        
    protected override void SetAttribute(uint attributeId, object value)
    {
        var attribute = (AttributeId)attributeId;
        switch (attribute)
        {
            case AttributeId.MfgCode:
                // Null keeps MfgCode null instead of converting it to 0, so an absent code stays
                // distinct from an explicit 0 even though both resolve as standard tags.
                MfgCode = value != null ? Convert.ToUInt16(value) : null;
                break;

            case AttributeId.NamespaceId:
                // Values above 255 throw OverflowException from Convert.ToByte.
                NamespaceId = (SemanticTagNamespace) Convert.ToByte(value);
                break;

            case AttributeId.Tag:
                Tag = Convert.ToByte(value);
                break;

            case AttributeId.Label:
                // Label may end up null; GetTagName checks it with string.IsNullOrEmpty before
                // using it.
                Label = (string)value;
                break;
        }
    }
}
}
