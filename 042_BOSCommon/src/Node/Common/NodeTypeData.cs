using System;

namespace BOSCommon.Node.Common
{
    /// <summary>
    /// The type of a node by name: "Namespace.Type, Assembly" and the display name of its [NodeInfo].
    /// </summary>
    [Serializable]
    public class NodeTypeData
    {
        public string Type { get; set; }

        public string DisplayName { get; set; }
    }
}
