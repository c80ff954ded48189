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
        /// <summary>Changing the setting restarts the node (default true).</summary>
        public bool Restart { get; set; } = true;
    }
}
