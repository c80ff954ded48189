#region

using System;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.SemanticTags;
using Newtonsoft.Json.Linq;

#endregion

namespace RenriLia.Matter.Models.Structs.ServiceArea;

/// <summary>
///     Struct representing the area info of a specific area in the Service Area Cluster
/// </summary>
[Serializable]
public class AreaInfoStruct : StructBase
{
    private LocationDescriptorStruct _locationInfo;
    private LandmarkTag _landmarkInfo;

    /// <summary>
    ///     Creates a new instance of the AreaInfoStruct with the values of the provided JObject
    /// </summary>
    /// <param name="jObject"> The JObject containing the values </param>
    public AreaInfoStruct(JObject jObject)
    {
        // ParseAttributes is expected to call SetAttribute once for each field found in the
        // JObject, so this constructor fills only the fields the JSON carries.
        ParseAttributes(jObject);
    }

    /// <summary>
    ///     Creates a new instance of the AreaInfoStruct
    /// </summary>
    public AreaInfoStruct() { }

    /// <summary>
    ///     Custom deserialization constructor for a <see cref="AreaInfoStruct" />
    /// </summary>
    /// <param name="info"> The serialization info containing the serialized object data </param>
    /// <param name="ctxt"> The streaming context </param>
    public AreaInfoStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }

    /// <inheritdoc />
    protected override string Summary => LocationInfo?.ToString();


    /// <summary>
    ///     Location in a semantic namespace describing an area. <i>Min: 0, Max: 0</i>
    /// </summary>
    [NodeSetting(DisplayName = "Location Info", ReadOnly = true)]
    public LocationDescriptorStruct LocationInfo
    {
        get => _locationInfo;
        set
        {
            _locationInfo = value;
            // Summary is computed from LocationInfo, so bound views are told it changed as well as
            // this property.
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged();
        }
    }

    /// <summary>
    ///     Landmark defined in the semantic tag namespace. <i>Min: 0, Max: 0</i>
    /// </summary>
    [NodeSetting(DisplayName = "Landmark Info", ReadOnly = true)]
    public LandmarkTag LandmarkInfo
    {
        get => _landmarkInfo;
        set
        {
            _landmarkInfo = value;
            // LandmarkInfo is not part of Summary, so only this property is raised.
            OnPropertyChanged();
        }
    }

    /// <inheritdoc />
    protected override void SetAttribute(uint attributeId, object value)
    {
        switch (attributeId)
        {
            case (uint)AttributeId.LocationInfo:
                // A null location stays null rather than becoming an empty descriptor, so Summary
                // then yields null.
                LocationInfo = value != null ? new LocationDescriptorStruct((JObject)value) : null;
                break;
            case (uint)AttributeId.LandmarkInfo:
                // Convert.ToByte throws OverflowException above 255 and turns null into 0, so a
                // missing landmark reads as tag value 0.
                LandmarkInfo = (LandmarkTag)Convert.ToByte(value);
                break;
        }
    }

    /// <summary>
    /// These ids are the field tags in the incoming JSON; renumbering them breaks parsing of
    /// existing payloads.
    /// </summary>
    private enum AttributeId : uint
    {
        LocationInfo = 0x0,
        LandmarkInfo = 0x1
    }
}
