#region

using System;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Enums.ServiceArea;
using Newtonsoft.Json.Linq;

#endregion

namespace RenriLia.Matter.Models.Structs.ServiceArea;

/// <summary>
///     Struct representing a progress update in the Service Area Cluster
/// </summary>
[Serializable]
public class ProgressStruct : StructBase
{
    private uint _areaId;
    private OperationalStatusEnum _status;
    private uint _totalOperationalTime;
    private uint _estimatedTime;

    /// <summary>
    ///     Creates a new instance of the ProgressStruct with the values of the provided JObject
    /// </summary>
    /// <param name="jObject"> The JObject containing the values </param>
    public ProgressStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    /// <summary>
    ///     Creates a new instance of the ProgressStruct
    /// </summary>
    public ProgressStruct() { }

    /// <summary>
    ///     Custom deserialization constructor for a <see cref="ProgressStruct" />
    /// </summary>
    /// <param name="info"> The serialization info containing the serialized object data </param>
    /// <param name="ctxt"> The streaming context </param>
    public ProgressStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }

    /// <inheritdoc />
    protected override string Summary => $"Area {AreaID} / {Status}";

    /// <summary>
    ///     Unique identifier for the area of the progress update. <i>Min: 0, Max: 0</i>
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
    ///     The status of the progress update. <i>Min: 0, Max: 0</i>
    /// </summary>
    [NodeSetting(DisplayName = "Status", ReadOnly = true)]
    public OperationalStatusEnum Status
    {
        get => _status;
        set
        {
            _status = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged();
        }
    }

    /// <summary>
    ///     The total operational time in seconds. <i>Min: 0, Max: 0 (not null)</i>
    /// </summary>
    [NodeSetting(DisplayName = "Total Operational Time", ReadOnly = true)]
    public uint TotalOperationalTime
    {
        get => _totalOperationalTime;
        set
        {
            _totalOperationalTime = value;
            // Times are not part of Summary, so a change here only raises this property.
            OnPropertyChanged();
        }
    }

    /// <summary>
    ///     The estimated time in seconds. <i>Min: 0, Max: 0 (not null)</i>
    /// </summary>
    [NodeSetting(DisplayName = "Estimated Time", ReadOnly = true)]
    public uint EstimatedTime
    {
        get => _estimatedTime;
        set
        {
            _estimatedTime = value;
            OnPropertyChanged();
        }
    }

    /// <inheritdoc />
    protected override void SetAttribute(uint attributeId, object value)
    {
        switch (attributeId)
        {
            case (uint)AttributeId.AreaID:
                AreaID = Convert.ToUInt32(value);
                break;
            case (uint)AttributeId.Status:
                // Status is read as a single byte; values above 255 throw and null becomes status
                // 0.
                Status = (OperationalStatusEnum)Convert.ToByte(value);
                break;
            case (uint)AttributeId.TotalOperationalTime:
                // A null time converts to 0, so a missing value cannot be told apart from zero
                // seconds.
                TotalOperationalTime = Convert.ToUInt32(value);
                break;
            case (uint)AttributeId.EstimatedTime:
                EstimatedTime = Convert.ToUInt32(value);
                break;
        }
    }

    /// <summary>
    /// The four ids must match the field tags of the progress struct in the JSON.
    /// </summary>
    private enum AttributeId : uint
    {
        AreaID = 0x0,
        Status = 0x1,
        TotalOperationalTime = 0x2,
        EstimatedTime = 0x3
    }
}
