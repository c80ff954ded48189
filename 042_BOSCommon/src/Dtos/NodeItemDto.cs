using System;

namespace BOSCommon.Dtos
{
    /// <summary>
    /// One node of a tree written as a flat list (e.g. nodes.json of a .ccexport archive):
    /// the node's id, its parent's id, name, type and node object.
    /// </summary>
    [Serializable]
    public class NodeItemDto
    {
        /// <summary>Id of the node.</summary>
        public long Id { get; set; }

        /// <summary>Id of the parent node; 0 for a node at the top of the list's tree.</summary>
        public long ParentId { get; set; }

        /// <summary>Name of the node.</summary>
        public string Name { get; set; }

        /// <summary>Type of the node object, "Namespace.Type, Assembly".</summary>
        public string Type { get; set; }

        /// <summary>The node object as BosSerializer JSON.</summary>
        public string NodeObject { get; set; }
    }
}
