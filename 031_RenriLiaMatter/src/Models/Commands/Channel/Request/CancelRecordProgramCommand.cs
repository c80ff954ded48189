/*
 * Identifies a program whose recording should be cancelled, with a series flag, an external ID
 * list and a data string, each assigned from the constructor.
 */
using RenriLia.Matter.Models.Structs.ContentLauncher;
using System.Collections.Generic;

namespace RenriLia.Matter.Models.Commands.Channel.Request
{
    public class CancelRecordProgramCommand
    {
        public CancelRecordProgramCommand(
            string programIdentifier, 
            bool shouldRecord, 
            List<AdditionalInfoStruct> externalIDList, 
            string data)
        {
            ProgramIdentifier = programIdentifier;
            // The constructor's shouldRecord argument fills ShouldRecordSeries; the list is kept
            // by reference, not copied.
            ShouldRecordSeries = shouldRecord;
            ExternalIDList = externalIDList;
            Data = data;
        }
        public string ProgramIdentifier { get; set; }
        public bool ShouldRecordSeries { get; set; } // True for record series, false for single program
        public List<AdditionalInfoStruct> ExternalIDList { get; set; }
        public string Data { get; set; }
    }
}
