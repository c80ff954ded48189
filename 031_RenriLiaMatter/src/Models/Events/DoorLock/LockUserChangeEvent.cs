/*
 * Holds a lock user change event read through Newtonsoft.Json: three enums describing the change
 * and four optional identifiers.
 */
using Newtonsoft.Json;
using RenriLia.Matter.Models.Enums.DoorLock;

namespace RenriLia.Matter.Models.Events.DoorLock;

public class LockUserChangeEvent
{
    [JsonProperty("lockDataType")]
    public LockDataTypeEnum LockDataType { get; set; }

    [JsonProperty("dataOperationType")]
    public DataOperationTypeEnum DataOperationType { get; set; }

    [JsonProperty("operationSource")]
    public OperationSourceEnum OperationSource { get; set; }

    /// <summary>
    /// Each of the four nullable fields stays null when its key is missing or null, so readers
    /// check HasValue before use.
    /// </summary>
    [JsonProperty("userIndex")]
    public ushort? UserIndex { get; set; }

    [JsonProperty("fabricIndex")]
    public byte? FabricIndex { get; set; }

    [JsonProperty("sourceNode")]
    public ulong? SourceNode { get; set; }

    [JsonProperty("dataIndex")]
    public ushort? DataIndex { get; set; }
}
