using System.Collections.Generic;
using System.Linq;
using BOSCommon.Dtos;
using BOSCommon.Node.Common;

namespace BOSCommon.Helpers
{
    /// <summary>
    /// Turns exported node lists (NodeItemDto) into node trees that can be imported into the
    /// configuration (NodeHost.ImportNode / ReplaceNode).
    /// </summary>
    public static class ConfigurationHelper
    {
        /// <summary>
        /// The tree of the list, outside any configuration: the root is the item with ParentId 0,
        /// children follow in list order. Items whose parent is not in the list are left out.
        /// </summary>
        public static NodeHost BuildNodeTreeFromDtoList(List<NodeItemDto> items)
        {
            NodeItemDto rootItem = items.Single(x => x.ParentId == 0);
            NodeHost root = new NodeHost(rootItem.Name, rootItem.Node);
            AddChildren(root, rootItem.Id, items.ToLookup(x => x.ParentId));
            return root;
        }

        /// <summary>
        /// Clears the ids of the tree's nodes so that the configuration gives them new ones,
        /// except for the nodes whose paths are in keepIds. For every cleared id the paths of the
        /// nodes that had it are added to clearedIds.
        /// </summary>
        public static void PrepareForNewIds(NodeHost root, List<string> keepIds, Dictionary<long, List<string>> clearedIds)
        {
            foreach (NodeHost host in root)
            {
                if (keepIds.Contains(host.Path) || host.Id == 0)
                    continue;

                if (!clearedIds.TryGetValue(host.Id, out List<string> paths))
                    clearedIds[host.Id] = paths = new List<string>();
                paths.Add(host.Path);
                host.Id = 0;
            }
        }

        private static void AddChildren(NodeHost parent, long parentId, ILookup<long, NodeItemDto> byParent)
        {
            foreach (NodeItemDto item in byParent[parentId].Where(x => x.Id != parentId))
            {
                // AddSubnodeCopy attaches without running OnCreate, so the stored settings stay.
                NodeHost child = parent.AddSubnodeCopy(new NodeHost(item.Name, parent, item.Node));
                AddChildren(child, item.Id, byParent);
            }
        }
    }
}
