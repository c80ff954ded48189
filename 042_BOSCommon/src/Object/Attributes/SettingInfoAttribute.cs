using System;

namespace BOSCommon.Object.Attributes
{
    /// <summary>
    /// Marks a property of a settings object (GenericObject) as a setting: it is shown in the
    /// configurator and stored by name when the object is serialized.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class SettingInfoAttribute : ObjectMemberAttribute
    {
        /// <summary>Group the setting is listed under. Leading tabs sort a category first.</summary>
        public string Category { get; set; }

        /// <summary>Shown but not editable.</summary>
        public bool ReadOnly { get; set; }

        /// <summary>Type name of the validator the configurator runs on an edited value.</summary>
        public string Validator { get; set; }

        /// <summary>Type name of the editor the configurator opens for the value.</summary>
        public string Editor { get; set; }

        /// <summary>
        /// For a reference setting: the type ("Namespace.Type, Assembly") of the nodes or values
        /// it may point to.
        /// </summary>
        public string ObjectReferenceTypeFilter { get; set; }

        /// <summary>Name the value was stored under by older versions; read when the current name is missing.</summary>
        public string OldSerName { get; set; }
    }
}
