using System;

namespace BOSCommon.References
{
    public partial class NodeReference
    {
        /// <summary>
        /// Run when the referenced node is renamed (NodeHost.OnRenamed); a panel showing that node's name follows it.
        /// </summary>
        [NonSerialized]
        public Action ObjectRenamed;
    }
}
