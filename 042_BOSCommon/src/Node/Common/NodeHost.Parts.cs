using System;
using System.Threading.Tasks;
using BOSCommon.Helpers.Serialization;

namespace BOSCommon.Node.Common
{
    public partial class NodeHost
    {
        /// <summary>The host of the nearest ancestor whose node object is of the given type; null when none.</summary>
        public NodeHost GetParentNode(Type type)
        {
            NodeHost host = mParent;
            while (host != null && !type.IsInstanceOfType(host.mNodeObject))
            {
                host = host.mParent;
            }

            return host;
        }

        /// <summary>The node's [NodeSetting] of this name, converted to T.</summary>
        public T GetSetting<T>(string name)
        {
            return (T)BosSerializer.ConvertValue(GetSetting(name), typeof(T));
        }

        /// <summary>
        /// Restarts the node in the background and returns at once; it is initialised again between
        /// stop and start, so its OnInit builds e.g. a device's driver from the settings just stored.
        /// </summary>
        public void BeginRestart()
        {
            Task.Run(() => ChangeStateAsync(false, true, true));
        }

        /// <summary>Removes the child (and its subtree) from this node; false when it is not a child of this node.</summary>
        public bool RemoveChild(NodeHost child)
        {
            return child != null && child.mParent == this && child.Remove();
        }

        /// <summary>Moves the node to the end of the children of the node at parentPath.</summary>
        public bool Move(string parentPath)
        {
            return Move(parentPath, -1);
        }

        /// <summary>Announces the new value of the node's property, whose field was written directly.</summary>
        public void PropertyChanged(string propertyName, object value)
        {
            mNodeObject?.RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// The node object this tree holds for the node of the given object (found by its path):
        /// a command handed on by a reference resolves to the live node of this tree.
        /// </summary>
        public NodeBase GetAppObject(NodeBase nodeObject)
        {
            NodeHost host = nodeObject?.Host;
            return host == null ? nodeObject : MainNode.GetNode(host.Path)?.mNodeObject ?? nodeObject;
        }
    }
}
