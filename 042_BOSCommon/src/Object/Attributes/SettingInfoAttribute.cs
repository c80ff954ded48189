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
        public SettingInfoAttribute()
        {
        }

        /// <summary>A setting shown under the name (SollaRex traits: [SettingInfo("Fill Percentage")]).</summary>
        public SettingInfoAttribute(string displayName)
        {
            DisplayName = displayName;
        }

        /// <summary>A setting shown under the name, with its description.</summary>
        public SettingInfoAttribute(string displayName, string description)
        {
            DisplayName = displayName;
            Description = description;
        }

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

        /// <summary>Configurator control that shows the setting in place of the grid cell.</summary>
        public string ConfigControl { get; set; }

        /// <summary>The value is a password: shown masked.</summary>
        public bool PasswordField { get; set; }

        /// <summary>Only for clients (a theme control's computed state): not shown in the configurator.</summary>
        public bool ClientOnly { get; set; }

        /// <summary>A control template sets it on the controls that follow the template.</summary>
        public bool TemplateSettable { get; set; }

        /// <summary>A control template never copies it (a control's place and size).</summary>
        public bool TemplateIgnore { get; set; }

        /// <summary>The text is registered for translation.</summary>
        public bool Translate { get; set; }

        /// <summary>Stored although its object raises its own change notifications (Fody-special objects).</summary>
        public bool FodyInclude { get; set; }

        /// <summary>For a list of references: which members of a node the picker offers.</summary>
        public BOSCommon.Helpers.ShowFilter ObjectListShowFilter { get; set; }

        /// <summary>For a list of references: the value types ("Namespace.Type, Assembly", ';'-separated) it may point to.</summary>
        public string ObjectListTypeFilter { get; set; }
    }
}
