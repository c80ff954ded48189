/*
 * Response model whose Status is read by Newtonsoft.Json from the JSON key "status".
 */
using RenriLia.Matter.Models.Enums.KeypadInput;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Commands.KeypadInput.Response
{
    public class SendKeyResponseCommand
    {
        [JsonProperty("status")]
        public StatusEnum Status { get; set; }
    }
}
