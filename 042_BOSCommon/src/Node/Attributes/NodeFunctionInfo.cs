using System.Reflection;

namespace BOSCommon.Node.Attributes
{
    /// <summary>
    /// A node type's [NodeFunction] method as the configurator's pickers see it: the method and the
    /// filter of its attribute (a setting that must hold a value for the function to be offered).
    /// A MethodInfo of NodeTypeInfo's lists converts to it.
    /// </summary>
    public class NodeFunctionInfo
    {
        public NodeFunctionInfo(MethodInfo method)
        {
            MethodInfo = method;
            Attribute = method.GetCustomAttribute<NodeFunctionAttribute>(true) ?? new NodeFunctionAttribute();
        }

        public MethodInfo MethodInfo { get; }

        public NodeFunctionAttribute Attribute { get; }

        public string Name => MethodInfo.Name;

        /// <summary>The function's display name; the method's name when [NodeFunction] gives none.</summary>
        public string DisplayName => string.IsNullOrEmpty(Attribute.DisplayName) ? Name : Attribute.DisplayName;

        public ParameterInfo[] Parameters => MethodInfo.GetParameters();

        public string FilterPropertyName => Attribute.FilterPropertyName;

        public object FilterPropertyValue => Attribute.FilterPropertyValue;

        public static implicit operator NodeFunctionInfo(MethodInfo method)
        {
            return method == null ? null : new NodeFunctionInfo(method);
        }
    }
}
