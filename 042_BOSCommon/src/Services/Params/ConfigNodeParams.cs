namespace BOSCommon.Services.Params
{
    /// <summary>
    /// A change of the configuration tree the configurator sends to the server: the node's path
    /// (from the root, see NodeHost.GetNode) and what the change needs of the rest.
    /// </summary>
    public class ConfigNodeParams
    {
        /// <summary>Path of the node changed (for an added node: the new node's parent).</summary>
        public string Path { get; set; }

        /// <summary>New parent of a moved node.</summary>
        public string ParentPath { get; set; }

        /// <summary>Setting, value or new node name.</summary>
        public string Name { get; set; }

        /// <summary>Position among the siblings; -1 = last.</summary>
        public int Index { get; set; } = -1;

        /// <summary>BosSerializer JSON: the added NodeHost, or a ConfigValue with the new setting or value.</summary>
        public string Data { get; set; }
    }
}
