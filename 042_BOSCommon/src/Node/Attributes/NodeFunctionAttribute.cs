using System;
using BOSCommon.Object.Attributes;

namespace BOSCommon.Node.Attributes
{
    /// <summary>
    /// Marks a node method as a function that clients, tasks and the configurator may call by name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class NodeFunctionAttribute : ObjectMemberAttribute
    {
        public NodeFunctionAttribute()
        {
        }

        /// <summary>A function shown under the name, its description and flags as further arguments ([NodeFunction("Read value")]).</summary>
        public NodeFunctionAttribute(string displayName, string description = null, bool hidden = false,
            string filterPropertyName = null, object filterPropertyValue = null)
        {
            DisplayName = displayName;
            Description = description;
            Hidden = hidden;
            FilterPropertyName = filterPropertyName;
            FilterPropertyValue = filterPropertyValue;
        }

        /// <summary>A function shown under the name, in the group, with its description ([NodeFunction("Name", "", "Description")]).</summary>
        public NodeFunctionAttribute(string displayName, string category, string description)
        {
            DisplayName = displayName;
            Category = category;
            Description = description;
        }

        /// <summary>Icon shown for it, a path under the icon folder (e.g. "Weather\Sun.svg").</summary>
        public string Image { get; set; }

        /// <summary>Group the function is listed under.</summary>
        public string Category { get; set; }
    }
}
