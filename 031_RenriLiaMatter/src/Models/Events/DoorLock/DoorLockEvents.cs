/*
 * Newtonsoft.Json data shapes for four door-lock events: an alarm code, a door-state change, and a
 * lock operation that either succeeded or failed. The JsonProperty attribute binds each property
 * to a camelCase JSON key. Renaming a C# property therefore leaves the wire format unchanged, but
 * editing a key string breaks matching. The two operation events share the same optional fields,
 * and the error event adds only OperationError.
 */
using RenriLia.Matter.Models.Enums.DoorLock;
using RenriLia.Matter.Models.Structs.DoorLock;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenriLia.Matter.Models.Events.DoorLock
{
    public class DoorLockAlarmEvent
    {
        [JsonProperty("alarmCode")]
        public AlarmCodeEnum AlarmCode { get; set; }
    }

    public class DoorStateChangeEvent
    {
        [JsonProperty("doorState")]
        public DoorStateEnum DoorState { get; set; }
    }

    public class LockOperationErrorEvent
    {
        [JsonProperty("lockOperationType")]
        public LockOperationTypeEnum LockOperationType { get; set; }

        [JsonProperty("operationSource")]
        public OperationSourceEnum OperationSource { get; set; }

        [JsonProperty("operationError")]
        public OperationErrorEnum OperationError { get; set; }

        /// <summary>
        /// Nullable, like the three fields after it, so a key missing from the JSON reads as null
        /// rather than zero; check HasValue before use.
        /// </summary>
        [JsonProperty("userIndex")]
        public ushort? UserIndex { get; set; }

        [JsonProperty("fabricIndex")]
        public byte? FabricIndex { get; set; }

        [JsonProperty("sourceNode")]
        public ulong? SourceNode { get; set; }

        [JsonProperty("credentials")]
        public List<CredentialStruct>? Credentials { get; set; }
    }
    public class LockOperationEvent
    {
        [JsonProperty("lockOperationType")]
        public LockOperationTypeEnum LockOperationType { get; set; }

        [JsonProperty("operationSource")]
        public OperationSourceEnum OperationSource { get; set; }

        [JsonProperty("userIndex")]
        public ushort? UserIndex { get; set; }

        [JsonProperty("fabricIndex")]
        public byte? FabricIndex { get; set; }

        [JsonProperty("sourceNode")]
        public ulong? SourceNode { get; set; }

        [JsonProperty("credentials")]
        public List<CredentialStruct>? Credentials { get; set; }
    }
}
