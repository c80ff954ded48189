#region

using System;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.SemanticTags;
using Newtonsoft.Json.Linq;

#endregion

namespace RenriLia.Matter.Models.Structs.ServiceArea;

/// <summary>
///     Struct representing a location in the Service Area Cluster
/// </summary>
[Serializable]
public class LocationDescriptorStruct : StructBase
{
    private Int16? _floorNumber;
    private AreaTypeTag _areaType;
    /// <summary>
    /// Starts empty so Summary is never null before a name is parsed.
    /// </summary>
    private string _locationName = string.Empty;

    /// <summary>
    ///     Creates a new instance of the LocationDescriptorStruct with the values of the provided JObject
    /// </summary>
    /// <param name="jObject"> The JObject containing the values </param>
    public LocationDescriptorStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    /// <summary>
    ///     Creates a new instance of the LocationDescriptorStruct
    /// </summary>
    public LocationDescriptorStruct() { }

    /// <summary>
    ///     Custom deserialization constructor for a <see cref="LocationDescriptorStruct" />
    /// </summary>
    /// <param name="info"> The serialization info containing the serialized object data </param>
    /// <param name="ctxt"> The streaming context </param>
    public LocationDescriptorStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }

    /// <inheritdoc />
    protected override string Summary => LocationName;

    /// <summary>
    ///     Location in a semantic namespace describing an area. <i>Min: 0, Max: 90</i>
    /// </summary>
    [NodeSetting(DisplayName = "Location Name", ReadOnly = true)]
    public string LocationName
    {
        get => _locationName;
        set
        {
            _locationName = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged();
        }
    }

    /// <summary>
    ///     The floor number of the area. <i>Min: 0, Max: 0</i>
    /// </summary>
    [NodeSetting(DisplayName = "Floor Number", ReadOnly = true)]
    public Int16? FloorNumber
    {
        get => _floorNumber;
        set
        {
            _floorNumber = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    ///     The type of area. <i>Min: 0, Max: 0</i>
    /// </summary>
    [NodeSetting(DisplayName = "Area Type", ReadOnly = true)]
    public AreaTypeTag AreaType
    {
        get => _areaType;
        set
        {
            _areaType = value;
            OnPropertyChanged();
        }
    }

    /// <inheritdoc />
    protected override void SetAttribute(uint attributeId, object value)
    {
        switch (attributeId)
        {
            case (uint)AttributeId.LocationName:
                // A null name is stored as empty so Summary and bindings always see a string.
                LocationName = (string)value ?? string.Empty;
                break;
            case (uint)AttributeId.FloorNumber:
                // Null keeps FloorNumber null, distinguishing "no floor given" from floor 0;
                // values outside -32768..32767 throw.
                FloorNumber = value != null ? Convert.ToInt16(value) : null;
                break;
            case (uint)AttributeId.AreaType:
                // Null becomes area type 0 through Convert.ToByte.
                AreaType = (AreaTypeTag)Convert.ToByte(value);
                break;
        }
    }

    /// <summary>
    /// The numeric values must match the field tags used for location descriptors in the JSON.
    /// </summary>
    private enum AttributeId : uint
    {
        LocationName = 0x0,
        FloorNumber = 0x1,
        AreaType = 0x2
    }
}
