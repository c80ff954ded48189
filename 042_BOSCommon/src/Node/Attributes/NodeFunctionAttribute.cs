using System;

namespace BOSCommon.Node.Attributes
{
    /// <summary>
    /// Marks a node method as a function that clients, tasks and the configurator may call by name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class NodeFunctionAttribute : Attribute
    {
        /// <summary>Icon shown for it, a path under the icon folder (e.g. "Weather\\Sun.svg").</summary>
        public string Image { get; set; }

        /// <summary>Name shown for the function; the method name when empty.</summary>
        public string DisplayName { get; set; }

        /// <summary>Help text shown with the function.</summary>
        public string Description { get; set; }

        /// <summary>Not offered to users; still callable by name.</summary>
        public bool Hidden { get; set; }

        /// <summary>Group the function is listed under.</summary>
        public string Category { get; set; }

        /// <summary>The function is offered only while the property of this name ...</summary>
        public string FilterPropertyName { get; set; }

        /// <summary>... has this value.</summary>
        public object FilterPropertyValue { get; set; }

        /// <summary>Name shown for the method.</summary>
        public string GetDisplayName(string methodName)
        {
            return string.IsNullOrEmpty(DisplayName) ? methodName : DisplayName;
        }
    }
}
