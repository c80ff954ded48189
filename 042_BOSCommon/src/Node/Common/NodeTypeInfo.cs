using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BOSCommon.Helpers.Serialization;
using BOSCommon.Node.Attributes;

namespace BOSCommon.Node.Common
{
    /// <summary>
    /// What the [NodeInfo] attribute says about a node type, plus the type's settings, values
    /// and functions. One instance per type (GetNodeTypeInfo).
    /// </summary>
    public partial class NodeTypeInfo
    {
        private static readonly ConcurrentDictionary<Type, NodeTypeInfo> mCache = new ConcurrentDictionary<Type, NodeTypeInfo>();

        private NodeTypeInfo(Type type)
        {
            NodeType = type;
            Type = BosSerializer.GetTypeName(type);
            Attribute = type.GetCustomAttribute<NodeInfoAttribute>(false) ?? new NodeInfoAttribute();
        }

        /// <summary>The info of a node type.</summary>
        public static NodeTypeInfo GetNodeTypeInfo(Type type)
        {
            return type == null ? null : mCache.GetOrAdd(type, t => new NodeTypeInfo(t));
        }

        /// <summary>The node type.</summary>
        public Type NodeType { get; }

        /// <summary>The node type's name, "Namespace.Type, Assembly".</summary>
        public string Type { get; }

        /// <summary>The type's [NodeInfo] (an empty one when it has none).</summary>
        public NodeInfoAttribute Attribute { get; }

        /// <summary>Display name of the type; the class name when [NodeInfo] gives none.</summary>
        public string DisplayName
        {
            get { return string.IsNullOrEmpty(Attribute.DisplayName) ? NodeType.Name : Attribute.DisplayName; }
        }

        /// <summary>Icon file name of the type, e.g. "Building.svg".</summary>
        public string Icon
        {
            get { return Attribute.Icon; }
        }

        /// <summary>The icon as clients name it (the icon file name, a path under the icon folder).</summary>
        public string IconPath
        {
            get { return Attribute.Icon; }
        }

        public bool SystemNode
        {
            get { return Attribute.SystemNode; }
        }

        public bool FolderNode
        {
            get { return Attribute.FolderNode; }
        }

        public bool UnsortedNode
        {
            get { return Attribute.UnsortedNode; }
        }

        public bool PreventDelete
        {
            get { return Attribute.PreventDelete; }
        }

        public bool PreventRename
        {
            get { return Attribute.PreventRename; }
        }

        /// <summary>File dialog filter of a file node.</summary>
        public string FileTypeFilter
        {
            get { return Attribute.FileTypeFilter; }
        }

        /// <summary>Types the node may be added under ("Namespace.Type, Assembly"); empty: any.</summary>
        public string[] Parents
        {
            get { return Attribute.GetParents(); }
        }

        /// <summary>The [NodeValue] properties of the type.</summary>
        public List<PropertyInfo> NodeValues
        {
            get { return NodeType.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.IsDefined(typeof(NodeValueAttribute), true)).ToList(); }
        }

        /// <summary>The [NodeFunction] methods of the type.</summary>
        public List<MethodInfo> NodeFunctions
        {
            get { return NodeType.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.IsDefined(typeof(NodeFunctionAttribute), true)).ToList(); }
        }
    }
}
