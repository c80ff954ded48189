/*
 * Gathers the filters for a program guide query: start and end times as 32-bit values, a channel
 * list, a page token, recording flags, external IDs and a data string.
 */
using RenriLia.Matter.Models.Bitmaps.Channel;
using RenriLia.Matter.Models.Structs.Channel;
using RenriLia.Matter.Models.Structs.ContentLauncher;
using System.Collections.Generic;

namespace RenriLia.Matter.Models.Commands.Channel.Request
{
    public class GetProgramGuideCommand
    {
        public GetProgramGuideCommand(
            uint startTime, 
            uint endTime, 
            List<ChannelInfoStruct> channelList, 
            PageTokenStruct pageToken, 
            RecordingFlagBitmap recordingFlag, 
            List<AdditionalInfoStruct> externalIDList, 
            string data)
        {
            // Start and end are unsigned 32-bit values, so neither can be negative.
            StartTime = startTime;
            EndTime = endTime;
            // Both lists are stored by reference, so later changes to the caller's list show up in
            // this command.
            ChannelList = channelList;
            PageToken = pageToken;
            RecordingFlag = recordingFlag;
            ExternalIDList = externalIDList;
            Data = data;
        }

        public uint StartTime { get; set; }
        public uint EndTime { get; set; }
        public List<ChannelInfoStruct> ChannelList { get; set; }
        public PageTokenStruct PageToken { get; set; }
        public RecordingFlagBitmap RecordingFlag { get; set; }
        public List<AdditionalInfoStruct> ExternalIDList { get; set; }
        public string Data { get; set; }
    }
}
