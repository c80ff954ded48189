/*
 * Deserializes a program guide reply into paging details and a program list; the list starts
 * empty, so it is non-null when its key is missing.
 */
using RenriLia.Matter.Models.Structs.Channel;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenriLia.Matter.Models.Commands.Channel.Response
{
    public class ProgramGuideResponseCommand
    {
        [JsonProperty("paging")]
        public ChannelPagingStruct Paging { get; set; }
        [JsonProperty("programList")]
        public List<ProgramStruct> ProgramList { get; set; } = new List<ProgramStruct>();
    }
}
