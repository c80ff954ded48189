using BOSCommon.Node.Common;
using BOSCommon.Interfaces;
using BOSCommon.NameSpace;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using TelvaZo.Common;
using TelvaZo.Helpers;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Tasks.Common.Schedule
{
    /// <summary>
    /// Represents a command in a scheduled event for setting a value on a reference
    /// </summary>
    [Serializable]
    public class SetValue : ScheduleCommandBase
    {
        private ValueReference mProperty;
        private object mValue;

        /// <summary>
        /// Construct the SetValue
        /// </summary>
        public SetValue() : base()
        {
            // Only the default constructor creates a reference. When deserialized, Reference comes
            // from the base data.
            this.Reference = new ValueReference();
        }

        /// <summary>
        /// Construct the ScheduleSetValue
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        public SetValue(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {

        }

        /// <summary>
        /// return as string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return DisplayName + " (" + Reference?.ToString() + " = " + Value?.ToString() + ")";
        }

        /// <summary>
        /// Property type name
        /// </summary>
        [SettingInfo(Hidden = true, ClientOnly = true)]
        public string ConfigEditorType
        {
            get
            {
                return "Tasks.Config.TaskCommandEditors.ScheduleSetValueForm";
            }
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string ObjectType
        {
            get
            {
                // The object type follows the referenced property's type, and it is null when
                // there is no reference.
                if (Reference == null) return null;

                return Reference.PropertyTypeName;
            }
        }

        /// <summary>
        /// The property reference that will receive the value
        /// </summary>
        [SettingInfo(OldSerName = "PropertyPath", FodyInclude = true)]
        public ValueReference Reference
        {
            get { return mProperty; }
            set
            {
                this.mProperty = value;

                // ObjectType and Template both derive from Reference, so they are announced as
                // changed too.
                OnPropertyChanged(nameof(ObjectType));
                OnPropertyChanged(nameof(Template));
                OnPropertyChanged(nameof(Reference));
            }
        }

        /// <summary>
        /// The value that will be set on the referenced object
        /// </summary>
        [SettingInfo(OldSerName = "mValue", FodyInclude = true)]
        public object Value
        {
            get { return mValue; }
            set { this.mValue = value; OnPropertyChanged(nameof(Value)); }
        }

        /// <summary>
        /// Called on initialization
        /// </summary>
        protected override void OnInit()
        {
            // Converts the stored value into the referenced property's type, which requires
            // Reference to be set.
            Value = Reference.ConvertValue(Value);
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public IThemeControl Template
        {
            get
            {
                // A new control is built on every read.
                return CreateTemplate();
            }
        }

        private IThemeControl CreateTemplate()
        {
            // No template is built when the host has a Config. Otherwise the first value control
            // whose name matches the referenced property is used.
            if (Host?.Config != null) return null;
            if (Reference.ReferencedHost != null)
            {
                foreach (ValueControlTypeInfo item in Reference.ReferencedHost.NodeTypeInfo.GetValueControls())
                {
                    if (item.ValueName == Reference.PropertyName)
                    {
                        var control = ControlBuilder.GetControl(Host, item, Reference.ReferencedHost.Path, Reference.ReferencedHost.Name, ControlTextEnum.Specified, null, false);
                        control.Init(Host, null);
                        return control;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Execute the command
        /// </summary>
        public override void Execute()
        {
            // Writing through the reference is the whole effect of the command.
            Reference.Value = Value;
        }
    }
}
