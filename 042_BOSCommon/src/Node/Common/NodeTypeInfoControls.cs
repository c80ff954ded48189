using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BOSCommon.Drawing;
using BOSCommon.Helpers.Serialization;
using BOSCommon.NameSpace;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;

namespace BOSCommon.Node.Common
{
    /// <summary>
    /// The visualization controls a node type offers: its own (NodeInfo Controls), one per value
    /// (chosen by the value's type) and one per visible function. The theme controls live in
    /// TelvaZo, so they are found by name; without TelvaZo loaded the lists are empty.
    /// </summary>
    public static class NodeTypeInfoControls
    {
        private const string ValueControlForText = "TelvaZo.Controls.TextValue, TelvaZo";
        private const string FunctionControl = "TelvaZo.Controls.RunFunction, TelvaZo";

        /// <summary>
        /// Control type for a value type; a value of any other type is shown as text.
        /// </summary>
        private static readonly Dictionary<Type, string> ValueControls = new Dictionary<Type, string>
        {
            { typeof(bool), "TelvaZo.Controls.Boolean, TelvaZo" },
            { typeof(int), "TelvaZo.Controls.Integer, TelvaZo" },
            { typeof(long), "TelvaZo.Controls.Integer, TelvaZo" },
            { typeof(byte), "TelvaZo.Controls.Integer, TelvaZo" },
            { typeof(double), "TelvaZo.Controls.Double, TelvaZo" },
            { typeof(float), "TelvaZo.Controls.Double, TelvaZo" },
            { typeof(decimal), "TelvaZo.Controls.Double, TelvaZo" },
            { typeof(BOSEnum), "TelvaZo.Controls.Mode, TelvaZo" },
            { typeof(Color), "TelvaZo.Controls.ColorPicker, TelvaZo" },
            { typeof(DateTime), "TelvaZo.Controls.DateTimeGeneral, TelvaZo" },
        };

        /// <summary>
        /// The node type's own controls, as its [NodeInfo] Controls names them.
        /// </summary>
        public static List<ControlTypeInfo> GetAvailableControls(this NodeTypeInfo info)
        {
            return (info.Attribute.Controls ?? string.Empty)
                .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(name => BosSerializer.ResolveType(name.Trim()))
                .Where(type => type != null)
                .Select(type => new ControlTypeInfo(type))
                .ToList();
        }

        /// <summary>
        /// One control per visible [NodeValue], by the value's type.
        /// </summary>
        public static List<ValueControlTypeInfo> GetValueControls(this NodeTypeInfo info)
        {
            var result = new List<ValueControlTypeInfo>();
            foreach (PropertyInfo property in info.NodeValues)
            {
                NodeValueAttribute attribute = property.GetCustomAttribute<NodeValueAttribute>(true);
                if (attribute == null || attribute.Hidden)
                {
                    continue;
                }
                Type control = BosSerializer.ResolveType(GetValueControlType(property.PropertyType));
                if (control != null)
                {
                    result.Add(new ValueControlTypeInfo(control, property.Name, string.IsNullOrEmpty(attribute.DisplayName) ? property.Name : attribute.DisplayName));
                }
            }
            return result;
        }

        /// <summary>
        /// One run-function control per visible [NodeFunction].
        /// </summary>
        public static List<FunctionControlTypeInfo> GetFunctionControls(this NodeTypeInfo info)
        {
            var result = new List<FunctionControlTypeInfo>();
            Type control = BosSerializer.ResolveType(FunctionControl);
            if (control == null)
            {
                return result;
            }
            foreach (MethodInfo method in info.NodeFunctions)
            {
                NodeFunctionAttribute attribute = method.GetCustomAttribute<NodeFunctionAttribute>(true);
                if (attribute == null || attribute.Hidden)
                {
                    continue;
                }
                result.Add(new FunctionControlTypeInfo(control, method.Name, string.IsNullOrEmpty(attribute.DisplayName) ? method.Name : attribute.DisplayName, attribute.Image));
            }
            return result;
        }

        /// <summary>
        /// Type name of the control that shows a value of this type.
        /// </summary>
        public static string GetValueControlType(Type valueType)
        {
            Type type = Nullable.GetUnderlyingType(valueType) ?? valueType;
            return ValueControls.TryGetValue(type, out string control) ? control : ValueControlForText;
        }
    }
}
