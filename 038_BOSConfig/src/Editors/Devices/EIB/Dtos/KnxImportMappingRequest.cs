using System.Collections.Generic;

namespace BOSCommon.Dtos
{
    /// <summary>The ETS import's group addresses to match with status addresses and templates.</summary>
    public class KnxImportMappingRequest
    {
        public List<KnxImportDto> Objects { get; set; }
    }
}
