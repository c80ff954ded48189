/*
 * Asks to record a program by identifier, for one program or its series according to
 * ShouldRecordSeries, with external IDs and a data string.
 */
using RenriLia.Matter.Models.Structs.ContentLauncher;
using System.Collections.Generic;

namespace RenriLia.Matter.Models.Commands.Channel.Request
{
    public class RecordProgramCommand
    {
        public RecordProgramCommand(
            string programIdentifier, 
            bool shouldRecordSeries, 
            List<AdditionalInfoStruct> externalIDList, 
            string data)
        {
            ProgramIdentifier = programIdentifier;
            ShouldRecordSeries = shouldRecordSeries;
            // ExternalIDList keeps the caller's list instance; it is neither copied nor checked
            // for null.
            ExternalIDList = externalIDList;
            Data = data;
        }

        public string ProgramIdentifier { get; set; }
        public bool ShouldRecordSeries { get; set; }
        public List<AdditionalInfoStruct> ExternalIDList { get; set; }
        public string Data { get; set; }
    }
}
