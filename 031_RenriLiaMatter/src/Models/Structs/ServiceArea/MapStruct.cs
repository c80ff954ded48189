#region

using System;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;

#endregion

namespace RenriLia.Matter.Models.Structs.ServiceArea;

/// <summary>
///     Struct representing a map in the Service Area Cluster
/// </summary>
[Serializable]
public class MapStruct : StructBase
{
    private uint _mapId;
    /// <summary>
    /// Initialised empty so Summary is a string even before parsing.
    /// </summary>
    private string _name = string.Empty;

    /// <summary>
    ///     Creates a new instance of the MapStruct with the values of the provided JObject
    /// </summary>
    /// <param name="jObject"> The JObject containing the values </param>
    public MapStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    /// <summary>
    ///     Creates a new instance of the MapStruct
    /// </summary>
    public MapStruct() { }

    /// <summary>
    ///     Custom deserialization constructor for a <see cref="MapStruct" />
    /// </summary>
    /// <param name="info"> The serialization info containing the serialized object data </param>
    /// <param name="ctxt"> The streaming context </param>
    public MapStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }

    /// <inheritdoc />
    protected override string Summary => Name;

    /// <summary>
    ///     The maps unique identifier. <i>Min: 0, Max: 0</i>
    /// </summary>
    [NodeSetting(DisplayName = "Map ID", ReadOnly = true)]
    public uint MapID
    {
        get => _mapId;
        set
        {
            _mapId = value;
            // MapID is not in Summary, so only this property is raised.
            OnPropertyChanged();
        }
    }

    /// <summary>
    ///     User defined name of the map. <i>Min: 0, Max: 90</i>
    /// </summary>
    [NodeSetting(DisplayName = "Name", ReadOnly = true)]
    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged();
        }
    }

    /// <inheritdoc />
    protected override void SetAttribute(uint attributeId, object value)
    {
        switch (attributeId)
        {
            case (uint)AttributeId.MapID:
                MapID = Convert.ToUInt32(value);
                break;
            case (uint)AttributeId.Name:
                // A null name is stored as empty to keep Summary a non-null string.
                Name = (string)value ?? string.Empty;
                break;
        }
    }

    /// <summary>
    /// Tag 0 is the map id and tag 1 the name, matching the incoming JSON.
    /// </summary>
    private enum AttributeId : uint
    {
        MapID = 0x0,
        Name = 0x1
    }
}
