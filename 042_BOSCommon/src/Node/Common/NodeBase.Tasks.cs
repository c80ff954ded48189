using BOSCommon.Helpers.Serialization;
using BOSCommon.Node.Attributes;

namespace BOSCommon.Node.Common
{
    public partial class NodeBase
    {
        /// <summary>
        /// The node's type by name and its display name.
        /// </summary>
        public NodeTypeData TypeData
        {
            get
            {
                return new NodeTypeData
                {
                    Type = BosSerializer.GetTypeName(GetType()),
                    DisplayName = NodeTypeInfo.GetNodeTypeInfo(GetType()).DisplayName,
                };
            }
        }

        /// <summary>
        /// Called after the node's host was renamed, so a node that shows its name (a theme panel's
        /// text) can follow it.
        /// </summary>
        public virtual void Rename()
        {
        }

        /// <summary>
        /// The [NodeValue] of this name with its current value; null when the node has none.
        /// </summary>
        public NodeValueData GetValueData(string name)
        {
            foreach (var property in GetValueProperties())
            {
                if (property.Name == name)
                {
                    return new NodeValueData(property, this);
                }
            }
            return null;
        }

        /// <summary>
        /// Sets a setting through the node's host, restarting the node when the setting asks for it.
        /// </summary>
        public void SetSetting(string name, object value)
        {
            Host.SetSetting(name, value);
        }
    }
}
