#region

using System;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;

#endregion

namespace RenriLia.Matter.Models.Structs.ServiceArea;

/// <summary>
///     Struct representing an area of a specific map in the Service Area Cluster
/// </summary>
[Serializable]
public class AreaStruct : StructBase
{
    private uint _areaId;
    private uint _mapId;
    private AreaInfoStruct _areaInfo;

    /// <summary>
    ///     Creates a new instance of the AreaStruct with the values of the provided JObject
    /// </summary>
    /// <param name="jObject"> The JObject containing the values </param>
    public AreaStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    /// <summary>
    ///     Creates a new instance of the AreaStruct
    /// </summary>
    public AreaStruct() { }

    /// <summary>
    ///     Custom deserialization constructor for a <see cref="AreaStruct" />
    /// </summary>
    /// <param name="info"> The serialization info containing the serialized object data </param>
    /// <param name="ctxt"> The streaming context </param>
    public AreaStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }

    /// <inheritdoc />
    protected override string Summary => AreaInfo == null ? $"Area {AreaID}" : $"Area {AreaID} / {AreaInfo}";

    /// <summary>
    ///     Unique identifier for the area. <i>Min: 0, Max: 0</i>
    /// </summary>
    [NodeSetting(DisplayName = "Area ID", ReadOnly = true)]
    public uint AreaID
    {
        get => _areaId;
        set
        {
            _areaId = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged();
        }
    }

    /// <summary>
    ///     Unique identifier for the map this area is part of. <i>Min: 0, Max: 0</i>
    /// </summary>
    [NodeSetting(DisplayName = "Map ID", ReadOnly = true)]
    public uint MapID
    {
        get => _mapId;
        set
        {
            _mapId = value;
            // MapID is not shown in Summary, so no Summary change is raised.
            OnPropertyChanged();
        }
    }

    /// <summary>
    ///     Struct containing additional information about the area. <i>Min: 0, Max: 0</i>
    /// </summary>
    [NodeSetting(DisplayName = "Area Info", ReadOnly = true)]
    public AreaInfoStruct AreaInfo
    {
        get => _areaInfo;
        set
        {
            _areaInfo = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged();
        }
    }

    /// <inheritdoc />
    protected override void SetAttribute(uint attributeId, object value)
    {
        switch (attributeId)
        {
            case (uint)AttributeId.AreaID:
                // Convert.ToUInt32 throws on negative values and returns 0 for null.
                AreaID = Convert.ToUInt32(value);
                break;
            case (uint)AttributeId.MapID:
                MapID = Convert.ToUInt32(value);
                break;
            case (uint)AttributeId.AreaInfo:
                // No null check here, unlike LocationInfo: a null value builds an AreaInfoStruct
                // from a null JObject, whose behaviour depends on ParseAttributes.
                AreaInfo = new AreaInfoStruct((JObject)value);
                break;
        }
    }

    /// <summary>
    /// The numeric values must match the field tags of the area struct in the JSON.
    /// </summary>
    private enum AttributeId : uint
    {
        AreaID = 0x0,
        MapID = 0x1,
        AreaInfo = 0x2
    }
}
