#region

using System;
using System.Collections.Generic;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;

#endregion

namespace RenriLia.Matter.Models.Structs.ScenesManagement;

/// <summary>
///     Struct representing cluster values and the attribute-value pairs within that cluster to be read or written in the
///     Scenes Management Cluster
/// </summary>
[Serializable]
public class ExtensionFieldSetStruct : StructBase
{
    private uint _cluster;
    /// <summary>
    /// Created at construction so parsing can append without a null check.
    /// </summary>
    private List<AttributeValuePairStruct> _attributeValueList = new();

    /// <summary>
    ///     Creates a new instance of the ExtensionFieldSetStruct with the values of the provided JObject
    /// </summary>
    /// <param name="jObject"> The JObject containing the values </param>
    public ExtensionFieldSetStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    /// <summary>
    ///     Creates a new instance of the ExtensionFieldSetStruct
    /// </summary>
    public ExtensionFieldSetStruct() { }

    /// <summary>
    ///     Custom deserialization constructor for a <see cref="ExtensionFieldSetStruct" />
    /// </summary>
    /// <param name="info"> The serialization info containing the serialized object data </param>
    /// <param name="ctxt"> The streaming context </param>
    public ExtensionFieldSetStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info,
        ctxt) { }

    /// <inheritdoc />
    protected override string Summary => $"Cluster {ClusterID}";

    /// <summary>
    ///     The cluster ID the attributes in the AttributeValueList field refer to. <i>Min: 0, Max: 0</i>
    /// </summary>
    [NodeSetting(DisplayName = "Cluster ID", ReadOnly = true)]
    public uint ClusterID
    {
        get => _cluster;
        set
        {
            _cluster = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged();
        }
    }

    /// <summary>
    ///     List of attribute-value pairs in the specified cluster. <i>Min: 0, Max: 0</i>
    /// </summary>
    [NodeSetting(DisplayName = "Attribute Value List", ReadOnly = true)]
    public List<AttributeValuePairStruct> AttributeValueList
    {
        get => _attributeValueList;
        set
        {
            _attributeValueList = value;
            OnPropertyChanged();
        }
    }

    /// <inheritdoc />
    protected override void SetAttribute(uint attributeId, object value)
    {
        // The raw id is cast to the enum; unknown ids match no case and are ignored.
        AttributeId attrId = (AttributeId)attributeId;
        switch (attrId)
        {
            case AttributeId.ClusterID:
                ClusterID = Convert.ToUInt32(value);
                break;
            case AttributeId.AttributeValueList:
                // A null list counts as empty. Items are appended, not replacing, so parsing the
                // same object twice duplicates its entries.
                foreach (JToken token in (JArray)value ?? new JArray())
                {
                    // Each element must be a JSON object, or the cast throws InvalidCastException.
                    AttributeValuePairStruct attributeValuePairStruct = new((JObject)token);
                    AttributeValueList.Add(attributeValuePairStruct);
                }

                break;
        }
    }

    /// <summary>
    /// Tag 0 is the cluster id and tag 1 the pair list, matching the incoming JSON.
    /// </summary>
    private enum AttributeId : uint
    {
        ClusterID = 0x0,
        AttributeValueList = 0x1
    }
}
