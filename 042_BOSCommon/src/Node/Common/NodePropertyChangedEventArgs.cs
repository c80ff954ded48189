using System;

namespace BOSCommon.Node.Common
{
    /// <summary>A property of a node in the tree changed (NodeHost.NodePropertyChanged).</summary>
    public class NodePropertyChangedEventArgs : EventArgs
    {
        public NodePropertyChangedEventArgs(NodeHost node, string propertyName)
        {
            Node = node;
            PropertyName = propertyName;
        }

        /// <summary>The node whose property changed.</summary>
        public NodeHost Node { get; }

        /// <summary>Name of the changed property.</summary>
        public string PropertyName { get; }
    }
}
