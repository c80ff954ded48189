using System.Collections.Generic;
using System.Linq;
using BOSCommon.Helpers.Serialization;
using BOSCommon.NameSpace;
using BOSCommon.Node.Common;

namespace BOSCommon.Helpers.Namespace
{
    /// <summary>The control types the theme designer offers.</summary>
    public static partial class NamespaceBrowser
    {
        /// <summary>The info of a control type by its name ("Namespace.Type, Assembly"); null when unknown.</summary>
        public static ControlTypeInfo GetControlTypeInfo(string type)
        {
            System.Type controlType = BosSerializer.ResolveType(type);
            return controlType == null ? null : Controls.FirstOrDefault(c => c.ControlType == controlType) ?? new ControlTypeInfo(controlType);
        }

        /// <summary>
        /// The control types that show no node: those that no node type offers (its own controls,
        /// its values' and functions' controls).
        /// </summary>
        public static List<ControlTypeInfo> GeneralControls
        {
            get
            {
                var offered = new HashSet<System.Type>(Nodes.SelectMany(n => n.GetAvailableControls().Concat(n.GetValueControls()).Concat(n.GetFunctionControls())).Select(c => c.ControlType));
                return Controls.Where(c => !offered.Contains(c.ControlType)).ToList();
            }
        }

        /// <summary>Whether a node of the type (its name) offers the control type (its name).</summary>
        public static bool ObjectSupportsControlType(string nodeType, string controlType)
        {
            NodeTypeInfo info = GetNodeTypeInfo(nodeType);
            System.Type control = BosSerializer.ResolveType(controlType);
            return info != null && control != null && info.GetAvailableControls().Concat(info.GetValueControls()).Concat(info.GetFunctionControls()).Any(c => control.IsAssignableFrom(c.ControlType));
        }
    }
}
