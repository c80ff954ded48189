namespace BOSCommon.Dtos
{
    /// <summary>A suggestion for one group address: its status address and the template of its node.</summary>
    public class KnxImportSuggestionDto
    {
        public string Address { get; set; }

        public string StatusAddress { get; set; }

        public string Template { get; set; }
    }
}
