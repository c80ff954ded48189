/*
 * Response model whose commandResponseState starts as a new ErrorStateStruct, so it holds a value
 * before any JSON is read.
 */
using RenriLia.Matter.Models.Structs.OperationalState;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.OperationalState.Response
{
    public class OperationalCommandResponseCommand
    {
        [JsonProperty("commandResponseState")]
        public ErrorStateStruct CommandResponseState { get; set; } = new();
    }
}
