using System.Collections.Generic;
using System.Linq;

namespace BOSCommon.Node.Common
{
    public partial class NodeHost
    {
        /// <summary>The values of the node and of every node below it that has values, by node Id.</summary>
        public List<NodeValueWithId> GetDescendantsValuesWithIds()
        {
            return this.Where(h => h.mNodeObject != null).Select(h => new NodeValueWithId(h)).Where(l => l.Values.Count > 0).ToList();
        }

        /// <summary>The node or the node below it with the Id; null when there is none.</summary>
        public NodeHost FindNodeInDescendants(long id)
        {
            return this.FirstOrDefault(h => h.Id == id);
        }
    }
}
