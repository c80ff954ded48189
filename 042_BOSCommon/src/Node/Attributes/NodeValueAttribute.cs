using System;

namespace BOSCommon.Node.Attributes
{
    /// <summary>
    /// Marks a node property as a value: a live state that clients read, tasks trigger on and
    /// the monitor log records.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class NodeValueAttribute : Attribute
    {
        /// <summary>Icon shown for it, a path under the icon folder (e.g. "Weather\\Sun.svg").</summary>
        public string Image { get; set; }

        /// <summary>Name shown for the value; the property name when empty.</summary>
        public string DisplayName { get; set; }

        /// <summary>Help text shown with the value.</summary>
        public string Description { get; set; }

        /// <summary>Not shown to users.</summary>
        public bool Hidden { get; set; }

        /// <summary>Clients can't set the value.</summary>
        public bool ReadOnly { get; set; }

        /// <summary>Name of the display template (unit), e.g. "Percent [%]".</summary>
        public string Template { get; set; }

        /// <summary>The value is saved with the configuration and offered back by NodeHost.GetSavedValue (default true).</summary>
        public bool PersistToDatabase { get; set; } = true;

        /// <summary>Changes are written to the monitor log (default true).</summary>
        public bool IncludeInMonitorLog { get; set; } = true;

        /// <summary>The value is shown only while the property of this name ...</summary>
        public string FilterPropertyName { get; set; }

        /// <summary>... has this value.</summary>
        public object FilterPropertyValue { get; set; }

        /// <summary>Name shown for the property.</summary>
        public string GetDisplayName(string propertyName)
        {
            return string.IsNullOrEmpty(DisplayName) ? propertyName : DisplayName;
        }
    }
}
