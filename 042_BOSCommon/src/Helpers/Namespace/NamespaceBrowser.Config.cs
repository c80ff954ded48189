using System.Collections.Generic;
using System.Linq;
using BOSCommon.Node.Common;

namespace BOSCommon.Helpers.Namespace
{
    /// <summary>The configurator's questions about where node types may go (their [NodeInfo] Parents).</summary>
    public static partial class NamespaceBrowser
    {
        /// <summary>Reads the node and control types of the loaded assemblies (the configurator does it at start, in the background).</summary>
        public static void LoadNamespacesConfig()
        {
            Refresh();
        }

        /// <summary>
        /// The node types that may be added under the host: those that name its type among their parents,
        /// and the parsers (category "Parsers") under a node that takes them (IParserNodeTag).
        /// </summary>
        public static List<NodeTypeInfo> GetAvailableSubObjects(NodeHost host)
        {
            string type = Normalize(host?.NodeObject?.TypeString);
            bool parsers = host?.NodeObject is BOSCommon.Interfaces.IParserNodeTag;
            return Nodes.Where(n => n.Parents.Any(p => Normalize(p) == type) || (parsers && n.Category == "Parsers")).ToList();
        }

        /// <summary>True when some node type may be added under the host.</summary>
        public static bool CheckIfObjectCanBeAddedToTree(NodeHost host)
        {
            return host?.NodeObject != null && GetAvailableSubObjects(host).Count > 0;
        }

        /// <summary>True when the node source may be placed under target (its type names target's type among its parents).</summary>
        public static bool CheckObjectCompatibility(NodeHost source, NodeHost target)
        {
            if (source?.NodeObject == null || target?.NodeObject == null)
            {
                return false;
            }

            string type = Normalize(target.NodeObject.TypeString);
            return source.NodeTypeInfo?.Parents.Any(p => Normalize(p) == type) == true;
        }
    }
}
