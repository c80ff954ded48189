using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BOSCommon.Node.Attributes;

namespace BOSCommon.Node.Common
{
    /// <summary>What the configurator shows of a node type: its texts for the Add form and its members a program can use.</summary>
    public partial class NodeTypeInfo
    {
        /// <summary>The [NodeSetting] properties of the type (the theme designer's panel settings).</summary>
        public List<PropertyInfo> NodeSettings
        {
            get { return NodeType.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0 && p.IsDefined(typeof(NodeSettingAttribute), true)).ToList(); }
        }

        /// <summary>The class name.</summary>
        public string Name => NodeType.Name;

        /// <summary>The type's one-line description ([NodeInfo] Info).</summary>
        public string Info => Attribute.Info;

        /// <summary>Group of the type in the Add form ("Controls", "Parsers", ...).</summary>
        public string Category => Attribute.Catergory;

        /// <summary>Adding a node of the type first asks for its file (images, sounds).</summary>
        public bool FileLoadOnAdd => Attribute.FileLoadOnAdd;

        /// <summary>Offered only when the configurator shows types in development; no [NodeInfo] marks one.</summary>
        public bool InDevelopment => false;

        /// <summary>Needs a Docker engine on the server ([NodeInfo] RequiresDocker).</summary>
        public bool RequiresDocker => Attribute.RequiresDocker;

        /// <summary>At most one node of the type in a configuration ([NodeInfo] AllowOnlySingle).</summary>
        public bool AllowOnlySingle => Attribute.AllowOnlySingle;

        /// <summary>The [NodeFunction] methods a program can call.</summary>
        public List<MethodInfo> GetTaskFunctions()
        {
            return NodeFunctions;
        }

        /// <summary>The [NodeValue] properties a program can read, of the given value types (none given: all).</summary>
        public List<PropertyInfo> GetTaskReadableProperties(List<string> compatibleTypes)
        {
            return NodeValues.Where(p => p.CanRead && IsCompatible(p, compatibleTypes)).ToList();
        }

        /// <summary>The [NodeValue] properties a program can set, of the given value types (none given: all).</summary>
        public List<PropertyInfo> GetTaskWritableProperties(List<string> compatibleTypes)
        {
            return NodeValues.Where(p => p.CanWrite && p.GetSetMethod() != null && IsCompatible(p, compatibleTypes)).ToList();
        }

        /// <summary>The [NodeValue] properties a program can read and set.</summary>
        public List<PropertyInfo> GetTaskReadableAndWritableProperties(List<string> compatibleTypes)
        {
            return GetTaskWritableProperties(compatibleTypes).Where(p => p.CanRead).ToList();
        }

        private static bool IsCompatible(PropertyInfo property, List<string> compatibleTypes)
        {
            if (compatibleTypes == null || compatibleTypes.Count == 0)
            {
                return true;
            }

            System.Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            // The nodes name the core library as .NET does ("System.Int32, System.Private.CoreLib"): the type's name decides.
            return compatibleTypes.Any(t => t == type.Name || t.Split(',')[0].Trim() == type.FullName || t == type.AssemblyQualifiedName || System.Type.GetType(t) == type);
        }
    }
}
