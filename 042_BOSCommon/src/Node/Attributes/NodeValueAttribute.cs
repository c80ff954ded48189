using System;
using BOSCommon.Object.Attributes;

namespace BOSCommon.Node.Attributes
{
    /// <summary>
    /// Marks a node property as a value: a live state that clients read, tasks trigger on and
    /// the monitor log records.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class NodeValueAttribute : ObjectMemberAttribute
    {
        public NodeValueAttribute()
        {
        }

        /// <summary>A value shown under the name, its description and flags as further arguments ([NodeValue("Value", "Description")]).</summary>
        public NodeValueAttribute(string displayName, string description = null, bool readOnly = false, bool hidden = false,
            string filterPropertyName = null, object filterPropertyValue = null, string template = null)
        {
            DisplayName = displayName;
            Description = description;
            ReadOnly = readOnly;
            Hidden = hidden;
            FilterPropertyName = filterPropertyName;
            FilterPropertyValue = filterPropertyValue;
            Template = template;
        }

        /// <summary>Icon shown for it, a path under the icon folder (e.g. "Weather\Sun.svg").</summary>
        public string Image { get; set; }

        /// <summary>Clients can't set the value.</summary>
        public bool ReadOnly { get; set; }

        /// <summary>Name of the display template (unit), e.g. "Percent [%]".</summary>
        public string Template { get; set; }

        /// <summary>The value is saved with the configuration and offered back by NodeHost.GetSavedValue (default true).</summary>
        public bool PersistToDatabase { get; set; } = true;

        /// <summary>Changes are written to the monitor log (default true).</summary>
        public bool IncludeInMonitorLog { get; set; } = true;

        /// <summary>Unit shown after the value (e.g. "%").</summary>
        public string Unit { get; set; }

        /// <summary>Lowest value clients may set; null for no limit.</summary>
        public object MinValue { get; set; }

        /// <summary>Highest value clients may set; null for no limit.</summary>
        public object MaxValue { get; set; }

        /// <summary>Value of a new node.</summary>
        public object DefaultValue { get; set; }

        /// <summary>The value is an output the node drives (a thermostat's valve), not an input.</summary>
        public bool Output { get; set; }
    }
}
