using System;

namespace BOSCommon.Helpers.Namespace
{
    /// <summary>
    /// Describes a visualization control type: how it is shown and where it may be added.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ControlInfoAttribute : Attribute
    {
        /// <summary>Name of the control type.</summary>
        public string DisplayName { get; set; }

        /// <summary>Icon file name.</summary>
        public string Icon { get; set; }

        /// <summary>Short description of the control type.</summary>
        public string Info { get; set; }

        /// <summary>Longer description of the control type.</summary>
        public string Description { get; set; }

        /// <summary>Types the control may be added under, "Namespace.Type, Assembly" separated by ';'.</summary>
        public string Parents { get; set; }

        /// <summary>The control has default templates (kept under Templates\Theme Controls).</summary>
        public bool HasTemplates { get; set; }

        /// <summary>The control shows several objects at once.</summary>
        public bool MultipleObjectControl { get; set; }
    }
}
