using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BOSCommon.Helpers.Serialization;
using BOSCommon.NameSpace;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

namespace BOSCommon.Helpers.Namespace
{
    /// <summary>
    /// The node and control types of the assemblies loaded in the process: node types are the
    /// NodeBase classes with [NodeInfo], control types the classes with [ControlInfo]. The lists
    /// are read again whenever more assemblies were loaded.
    /// </summary>
    public static partial class NamespaceBrowser
    {
        private static readonly object mLock = new object();
        private static int mAssemblyCount;
        private static List<NodeTypeInfo> mNodes = new List<NodeTypeInfo>();
        private static List<ControlTypeInfo> mControls = new List<ControlTypeInfo>();

        /// <summary>Every node type.</summary>
        public static List<NodeTypeInfo> Nodes
        {
            get
            {
                Refresh();
                return mNodes;
            }
        }

        /// <summary>Every visualization control type.</summary>
        public static List<ControlTypeInfo> Controls
        {
            get
            {
                Refresh();
                return mControls;
            }
        }

        /// <summary>The info of a node type by its name ("Namespace.Type, Assembly"); null when unknown.</summary>
        public static NodeTypeInfo GetNodeTypeInfo(string type)
        {
            return NodeTypeInfo.GetNodeTypeInfo(BosSerializer.ResolveType(type));
        }

        /// <summary>
        /// The node types whose first parent type ([NodeInfo] Parents) is the given type, i.e.
        /// the types that belong under it in the tree of types.
        /// </summary>
        public static List<NodeTypeInfo> GetAvailableSubObjectsWithFirstType(string type)
        {
            string name = Normalize(type);
            return Nodes.Where(n => n.Parents.Length > 0 && Normalize(n.Parents[0]) == name).ToList();
        }

        private static string Normalize(string typeName)
        {
            return string.Join(",", (typeName ?? "").Split(',').Select(x => x.Trim()));
        }

        private static void Refresh()
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            lock (mLock)
            {
                if (assemblies.Length == mAssemblyCount)
                {
                    return;
                }

                var nodes = new List<NodeTypeInfo>();
                var controls = new List<ControlTypeInfo>();
                foreach (Type type in assemblies.Where(a => !a.IsDynamic).SelectMany(GetTypes))
                {
                    if (!type.IsClass || type.IsAbstract)
                    {
                        continue;
                    }

                    if (typeof(NodeBase).IsAssignableFrom(type) && type.IsDefined(typeof(NodeInfoAttribute), false))
                    {
                        nodes.Add(NodeTypeInfo.GetNodeTypeInfo(type));
                    }
                    else if (type.IsDefined(typeof(ControlInfoAttribute), false))
                    {
                        controls.Add(new ControlTypeInfo(type));
                    }
                }

                mNodes = nodes;
                mControls = controls;
                mAssemblyCount = assemblies.Length;
            }
        }

        private static IEnumerable<Type> GetTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null);
            }
        }
    }
}
