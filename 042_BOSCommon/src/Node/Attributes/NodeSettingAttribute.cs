using System;
using BOSCommon.Object.Attributes;

namespace BOSCommon.Node.Attributes
{
    /// <summary>
    /// Marks a node property as a setting: edited in the configurator and stored with the
    /// configuration.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class NodeSettingAttribute : SettingInfoAttribute
    {
        public NodeSettingAttribute()
        {
        }

        /// <summary>A setting shown under the name ([NodeSetting("COM Port", ...)]).</summary>
        public NodeSettingAttribute(string displayName) : base(displayName)
        {
        }

        /// <summary>A setting shown under the name, with its description ([NodeSetting("Name", "Description")]).</summary>
        public NodeSettingAttribute(string displayName, string description) : base(displayName, description)
        {
        }

        /// <summary>A setting with its group and flags as named arguments ([NodeSetting("Type", "Info", readOnly: true)]).</summary>
        public NodeSettingAttribute(string displayName = null, string category = null, string description = null, bool readOnly = false, bool hidden = false,
            string filterPropertyName = null, object filterPropertyValue = null) : base(displayName, description)
        {
            Category = category;
            ReadOnly = readOnly;
            Hidden = hidden;
            FilterPropertyName = filterPropertyName;
            FilterPropertyValue = filterPropertyValue;
        }

        /// <summary>Changing the setting restarts the node (default true).</summary>
        public bool Restart { get; set; } = true;
    }
}
