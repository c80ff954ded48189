using System.Collections.Generic;
using System.Linq;
using BOSCommon.Dtos;
using BOSCommon.Helpers.Serialization;
using BOSCommon.Node.Common;

namespace BOSCommon.Helpers
{
    /// <summary>Converts node trees to and from flat lists of NodeItemDto.</summary>
    public static class ConfigurationHelper
    {
        /// <summary>
        /// Builds the tree of the list under a new host without node object: items with ParentId
        /// 0 (or an id not in the list) become its children, the others children of their
        /// parent, in list order. A node whose type can't be loaded becomes
        /// BosSerializer.UnresolvedNodeType.
        /// </summary>
        public static NodeHost BuildNodeTreeFromDtoList(List<NodeItemDto> items)
        {
            var root = new NodeHost(null, null);
            var hosts = new Dictionary<long, NodeHost>();
            foreach (NodeItemDto item in items)
            {
                var host = new NodeHost(item.Name, NodeHost.LoadNodeObject(item.Type, type => BosSerializer.Deserialize(item.NodeObject, type), () => item.NodeObject));
                host.Id = item.Id;
                hosts[item.Id] = host;
            }

            foreach (NodeItemDto item in items)
            {
                NodeHost parent = item.ParentId != 0 && hosts.TryGetValue(item.ParentId, out NodeHost found) ? found : root;
                parent.AddLoaded(hosts[item.Id]);
            }

            return root;
        }

        /// <summary>The nodes below the host as a flat list, parents before children.</summary>
        public static List<NodeItemDto> BuildDtoListFromNodeTree(NodeHost host)
        {
            return host.Skip(1).Select(x => new NodeItemDto
            {
                Id = x.Id,
                ParentId = x.Parent == host ? 0 : x.Parent.Id,
                Name = x.Name,
                Type = BosSerializer.GetTypeName(x.NodeObject?.GetType()),
                NodeObject = BosSerializer.Serialize(x.NodeObject),
            }).ToList();
        }

        /// <summary>
        /// Prepares a tree for adding to a configuration: every id in it is cleared, so the
        /// nodes get new ids when they are added. paths gets the path of every node below the
        /// host (relative to it); oldIds gets, for every cleared id, the paths that had it.
        /// </summary>
        public static void PrepareForNewIds(NodeHost host, List<string> paths, Dictionary<long, List<string>> oldIds)
        {
            foreach (NodeHost node in host.Skip(1))
            {
                string path = node.Path;
                paths.Add(path);
                if (node.Id != 0)
                {
                    if (!oldIds.TryGetValue(node.Id, out List<string> list))
                    {
                        oldIds[node.Id] = list = new List<string>();
                    }

                    list.Add(path);
                }

                node.Id = 0;
            }
        }
    }
}
