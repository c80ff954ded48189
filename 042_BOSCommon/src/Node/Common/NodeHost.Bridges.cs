using System;
using System.Collections.Generic;
using System.Linq;
using BOSCommon.Helpers.Serialization;

namespace BOSCommon.Node.Common
{
    public partial class NodeHost
    {
        /// <summary>
        /// The node's identity towards outside services (the endpoint id Alexa and Google Home
        /// know a node by). It is made from the node's stored Id, so it stays the same across
        /// restarts, renames and moves.
        /// </summary>
        public Guid Guid
        {
            get
            {
                byte[] bytes = new byte[16];
                BitConverter.GetBytes(0x00534F42).CopyTo(bytes, 0);
                BitConverter.GetBytes(Id).CopyTo(bytes, 8);
                return new Guid(bytes);
            }
        }

        /// <summary>
        /// The nodes below this one (not itself) whose node object is of the type named
        /// "Namespace.Type, Assembly", or derives from it.
        /// </summary>
        public IEnumerable<NodeHost> GetDescendantsOfType(string typeName)
        {
            Type type = BosSerializer.ResolveType(typeName);
            return GetNodeWithDescendants()
                .Where(x => x != this && x.NodeObject != null)
                .Where(x => type != null ? type.IsInstanceOfType(x.NodeObject) : BosSerializer.GetTypeName(x.NodeObject.GetType()) == typeName)
                .ToList();
        }
    }
}
