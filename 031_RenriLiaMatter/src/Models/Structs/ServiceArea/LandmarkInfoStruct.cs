#region

using System;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.SemanticTags;
using Newtonsoft.Json.Linq;

#endregion

namespace RenriLia.Matter.Models.Structs.ServiceArea;

/// <summary>
///     Struct representing a landmark in the Service Area Cluster
/// </summary>
[Serializable]
public class LandmarkInfoStruct : StructBase
{
    private LandmarkTag _landmarkTag;
    private RelativePositionTag _relativePositionTag;

    /// <summary>
    ///     Creates a new instance of the LandmarkInfoStruct with the values of the provided JObject
    /// </summary>
    /// <param name="jObject"> The JObject containing the values </param>
    public LandmarkInfoStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    /// <summary>
    ///     Creates a new instance of the LandmarkInfoStruct
    /// </summary>
    public LandmarkInfoStruct() { }

    /// <summary>
    ///     Custom deserialization constructor for a <see cref="LandmarkInfoStruct" />
    /// </summary>
    /// <param name="info"> The serialization info containing the serialized object data </param>
    /// <param name="ctxt"> The streaming context </param>
    public LandmarkInfoStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }

    /// <inheritdoc />
    protected override string Summary => $"{LandmarkTag} / {RelativePositionTag}";

    /// <summary>
    ///     The type of landmark as defined in the Landmark Tag Namespace. <i>Min: 0, Max: 0</i>
    /// </summary>
    [NodeSetting(DisplayName = "Landmark Tag", ReadOnly = true)]
    public LandmarkTag LandmarkTag
    {
        get => _landmarkTag;
        set
        {
            _landmarkTag = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged();
        }
    }

    /// <summary>
    ///     The position of the vacuum relative to the landmark as defined in the Relative Position Tag Namespace. <i>Min: 0,
    ///     Max: 0</i>
    /// </summary>
    [NodeSetting(DisplayName = "Relative Position Tag", ReadOnly = true)]
    public RelativePositionTag RelativePositionTag
    {
        get => _relativePositionTag;
        set
        {
            _relativePositionTag = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged();
        }
    }

    /// <inheritdoc />
    protected override void SetAttribute(uint attributeId, object value)
    {
        switch (attributeId)
        {
            case (uint)AttributeId.LandmarkTag:
                // Any byte casts to the enum without validation, so unknown tag values are kept as
                // raw numbers; values above 255 throw.
                LandmarkTag = (LandmarkTag)Convert.ToByte(value);
                break;
            case (uint)AttributeId.RelativePositionTag:
                RelativePositionTag = (RelativePositionTag)Convert.ToByte(value);
                break;
        }
    }

    /// <summary>
    /// Tag 0 is the landmark and tag 1 the relative position; the order must match the incoming
    /// JSON.
    /// </summary>
    private enum AttributeId : uint
    {
        LandmarkTag = 0x0,
        RelativePositionTag = 0x1
    }
}
