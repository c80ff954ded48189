using System;

namespace BOSCommon.Object.Attributes
{
    /// <summary>
    /// Marks a property of a settings object (GenericObject) as a setting: it is shown in the
    /// configurator and stored by name when the object is serialized.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class SettingInfoAttribute : Attribute
    {
        /// <summary>Name shown in the configurator; the property name when empty.</summary>
        public string DisplayName { get; set; }

        /// <summary>Help text shown with the setting.</summary>
        public string Description { get; set; }

        /// <summary>Group the setting is listed under. Leading tabs sort a category first.</summary>
        public string Category { get; set; }

        /// <summary>Not shown in the configurator (it is still stored).</summary>
        public bool Hidden { get; set; }

        /// <summary>Shown but not editable.</summary>
        public bool ReadOnly { get; set; }

        /// <summary>Type name of the validator the configurator runs on an edited value.</summary>
        public string Validator { get; set; }

        /// <summary>Type name of the editor the configurator opens for the value.</summary>
        public string Editor { get; set; }

        /// <summary>The setting is shown only while the property of this name ...</summary>
        public string FilterPropertyName { get; set; }

        /// <summary>... has this value.</summary>
        public object FilterPropertyValue { get; set; }

        /// <summary>
        /// For a reference setting: the type ("Namespace.Type, Assembly") of the nodes or values
        /// it may point to.
        /// </summary>
        public string ObjectReferenceTypeFilter { get; set; }

        /// <summary>Name the value was stored under by older versions; read when the current name is missing.</summary>
        public string OldSerName { get; set; }

        /// <summary>Name shown for the property.</summary>
        public string GetDisplayName(string propertyName)
        {
            return string.IsNullOrEmpty(DisplayName) ? propertyName : DisplayName;
        }
    }
}
