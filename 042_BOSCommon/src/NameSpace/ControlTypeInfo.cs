using System;
using System.Collections.Generic;
using System.Linq;
using BOSCommon.Object.Attributes;
using System.Reflection;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Helpers.Serialization;
using BOSCommon.Object.Attributes;

namespace BOSCommon.NameSpace
{
    /// <summary>What the [ControlInfo] attribute says about a visualization control type.</summary>
    public class ControlTypeInfo
    {
        public ControlTypeInfo(Type type)
        {
            ControlType = type;
            Type = BosSerializer.GetTypeName(type);
            Attribute = type.GetCustomAttribute<ControlInfoAttribute>(false) ?? new ControlInfoAttribute();
        }

        /// <summary>The control type.</summary>
        public Type ControlType { get; }

        /// <summary>The control type's name, "Namespace.Type, Assembly".</summary>
        public string Type { get; }

        /// <summary>The type's [ControlInfo].</summary>
        public ControlInfoAttribute Attribute { get; }

        /// <summary>Display name of the control type; the class name when [ControlInfo] gives none.</summary>
        public string DisplayName
        {
            get { return string.IsNullOrEmpty(Attribute.DisplayName) ? ControlType.Name : Attribute.DisplayName; }
        }

        /// <summary>The control type's class name.</summary>
        public string Name => ControlType.Name;

        /// <summary>The [SettingInfo] properties of the control type (one entry per attribute).</summary>
        public List<SettingInfoInfo> NodeSettings
        {
            get { return ControlType.GetProperties().SelectMany(p => p.GetCustomAttributes<SettingInfoAttribute>(true).Select(a => new SettingInfoInfo(p.Name, a, p))).ToList(); }
        }

        /// <summary>The control has default templates.</summary>
        public bool HasTemplates
        {
            get { return Attribute.HasTemplates; }
        }

        /// <summary>The display name (AddUI's Control box and a new control's Name).</summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
