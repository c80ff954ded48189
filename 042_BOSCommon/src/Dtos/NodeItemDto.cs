using System;
using BOSCommon.Node.Common;

namespace BOSCommon.Dtos
{
    /// <summary>
    /// One node of an exported tree (a .ccexport's nodes.json is a list of them): the node object
    /// with its settings, its name, and its place in the tree by id.
    /// </summary>
    [Serializable]
    public class NodeItemDto
    {
        /// <summary>Id of the node in the exported tree.</summary>
        public long Id { get; set; }

        /// <summary>Id of the parent node; 0 for the root.</summary>
        public long ParentId { get; set; }

        public string Name { get; set; }

        /// <summary>The node object, written with its type ("$type").</summary>
        public NodeBase Node { get; set; }
    }
}
