namespace RenriLia.Matter
{
    /// <summary>Names of the clusters as their nodes are named.</summary>
    public static class ClusterName
    {
        public const string PowerSourceConfiguration = "Power Source Configuration";
        public const string PowerTopology = "Power Topology";
        public const string SoftwareDiagnostics = "Software Diagnostics";
    }
}
