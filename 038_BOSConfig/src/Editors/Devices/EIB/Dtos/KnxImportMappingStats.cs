namespace BOSCommon.Dtos
{
    /// <summary>How many addresses a matching paired with a status address and gave a template.</summary>
    public class KnxImportMappingStats
    {
        public int PairedCount { get; set; }

        public int TemplatedCount { get; set; }
    }
}
