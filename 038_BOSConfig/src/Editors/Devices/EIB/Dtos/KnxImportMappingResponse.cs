using System.Collections.Generic;

namespace BOSCommon.Dtos
{
    /// <summary>The suggestions for control addresses and for status addresses, with counts.</summary>
    public class KnxImportMappingResponse
    {
        public List<KnxImportSuggestionDto> Controls { get; set; }

        public List<KnxImportSuggestionDto> Statuses { get; set; }

        public KnxImportMappingStats Stats { get; set; }
    }
}
