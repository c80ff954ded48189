using System.Collections.Generic;
using BOSCommon.Node.Attributes;

namespace BOSCommon.Node.Common
{
    /// <summary>The values ([NodeValue]) of one node, by the node's path (the configurator's values grid).</summary>
    public class NodeValueList
    {
        public NodeValueList(string path, List<NodeValueData> values)
        {
            Path = path;
            Values = values;
        }

        public string Path { get; }

        public List<NodeValueData> Values { get; }
    }
}
