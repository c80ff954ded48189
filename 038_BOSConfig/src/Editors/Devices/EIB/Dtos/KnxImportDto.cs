namespace BOSCommon.Dtos
{
    /// <summary>One group address of an ETS import sent for matching: its path, address, name and data point type.</summary>
    public class KnxImportDto
    {
        public string Path { get; set; }

        public string Address { get; set; }

        public string Name { get; set; }

        public string Dpt { get; set; }
    }
}
