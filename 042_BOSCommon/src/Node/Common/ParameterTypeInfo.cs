using System;
using System.Reflection;
using BOSCommon.Helpers.Serialization;

namespace BOSCommon.Node.Common
{
    /// <summary>
    /// One parameter of a node function: its name and its type as "Namespace.Type, Assembly", so a
    /// caller can convert the arguments it has before the call.
    /// </summary>
    [Serializable]
    public class ParameterTypeInfo
    {
        public ParameterTypeInfo()
        {
        }

        public ParameterTypeInfo(ParameterInfo parameter)
        {
            Name = parameter.Name;
            Type = BosSerializer.GetTypeName(parameter.ParameterType);
        }

        public string Name { get; set; }

        public string Type { get; set; }
    }
}
