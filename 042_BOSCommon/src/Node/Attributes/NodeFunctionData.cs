/*
 * Pairs a node method with its [NodeFunction] attribute and reads the method's name and parameters
 * from reflection.
 */
using System.Linq;
using System.Reflection;
using BOSCommon.Node.Common;

namespace BOSCommon.Node.Attributes
{
    /// <summary>
    /// One [NodeFunction] of a node type: its method, attribute and parameters.
    /// </summary>
    public class NodeFunctionData
    {
        public NodeFunctionData(MethodInfo method)
        {
            MethodInfo = method;
            // Null when the method has no [NodeFunction]; passing true also searches the base
            // methods it overrides.
            Attribute = method.GetCustomAttribute<NodeFunctionAttribute>(true);
        }

        public string Name => MethodInfo.Name;

        public MethodInfo MethodInfo { get; }

        public NodeFunctionAttribute Attribute { get; }

        /// <summary>
        /// A new array on every read, one entry per parameter in declared order.
        /// </summary>
        public ParameterTypeInfo[] Parameters => MethodInfo.GetParameters().Select(p => new ParameterTypeInfo(p)).ToArray();
    }
}
