/*
 * A task command that writes a stored value to a referenced property when executed, taking its
 * display data from that reference. OnCreate gives a new instance an empty reference and enables
 * it. OnInit then converts the stored value through the reference, fills a missing display name
 * from the referenced host and copies template, unit and image via InitTemplate. Setters raise
 * change notifications, and Equals compares the referenced object and property names.
 */
using BOSCommon.Common;
using BOSCommon.Data;
using BOSCommon.Node.Common;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using BOSCommon.References.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace RenriLia.Tasks.Common.Scene
{
    [Serializable]
    public class SceneValue : TaskCommandBase
    {
        #region Fields

        private bool mEnabled;
        private string mDisplayName;
        private ValueReference mReference;
        private object mValue;
        private string mImage;
        private string mValueTemplate;
        private string mUnit;

        #endregion Fields
        #region Constructor

        public SceneValue()
        { }

        /// <summary>
        /// Deserialization constructor that passes info and context to the base and sets nothing
        /// itself.
        /// </summary>
        public SceneValue(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        { }

        #endregion Constructor
        #region Protected Methods

        protected override void OnCreate()
        {
            base.OnCreate();

            // OnInit, Equals and GetHashCode read Reference without a null check, so it must be
            // set before they run.
            Reference = new ValueReference();
            Enabled = true;
        }

        #endregion Protected Methods
        #region Public Methods

        public override string ToString()
        {
            // The null-conditional call keeps a missing reference from throwing; the text then
            // ends with " ()".
            return DisplayName + " (" + Reference?.ToString() + ")";
        }

        #endregion Public Methods
        #region Properties

        public override string ConfigEditorType
        {
            get { return "Tasks.Config.TaskCommandEditors.SceneSetValueForm"; }
        }

        [SettingInfo(OldSerName = "mEnabled", FodyInclude = true)]
        public bool Enabled
        {
            get { return mEnabled; }
            set
            {
                mEnabled = value;
                OnPropertyChanged("Enabled");
            }
        }
        [SettingInfo(FodyInclude = true, Translate = true)]
        public string DisplayName
        {
            get { return mDisplayName; }
            set
            {
                mDisplayName = value;
                OnPropertyChanged("DisplayName");
            }
        }
        [SettingInfo(OldSerName = "PropertyPath", FodyInclude = true)]
        public ValueReference Reference
        {
            get { return mReference; }
            set
            {
                mReference = value;
                // Also raises Template, because the Template getter builds its control from
                // Reference.
                OnPropertyChanged("Template");
                OnPropertyChanged("Reference");
            }
        }
        [SettingInfo(OldSerName = "mValue", FodyInclude = true)]
        public object Value
        {
            get { return mValue; }
            set
            {
                mValue = value;
                OnPropertyChanged("Value");
            }
        }

        [SettingInfo(FodyInclude = true)]
        public string Image { get => mImage; set { mImage = value; OnPropertyChanged(nameof(Image)); } }

        [SettingInfo(FodyInclude = true)]
        public string ValueTemplate { get => mValueTemplate; set { mValueTemplate = value; OnPropertyChanged(nameof(ValueTemplate)); } }

        [SettingInfo(FodyInclude = true)]
        public string Unit { get => mUnit; set { mUnit = value; OnPropertyChanged(nameof(Unit)); } }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public TelvaZo.Common.ControlBase Template
        {
            get
            {
                return CreateTemplate();
            }
        }

        /// <summary>
        /// Value, DisplayName and Enabled are ignored, so two commands that target the same object
        /// and property compare equal. Both sides need a non-null Reference.
        /// </summary>
        public override bool Equals(object obj)
        {
            var target = obj as SceneValue;
            if (target == null) return false;

            return (Reference.ObjectName == target.Reference.ObjectName && Reference.PropertyName == target.Reference.PropertyName);
        }

        #endregion Properties
        #region Public Methods

        protected override void OnInit()
        {
            base.OnInit();

            // Replaces the stored Value with the result of Reference.ConvertValue, so Execute
            // later writes the converted value.
            Value = Reference.ConvertValue(Value);

            // Fills the name only when it is empty and the reference resolves to a host; an
            // existing name is kept.
            if (string.IsNullOrEmpty(DisplayName) && Reference.ReferencedHost != null)
            {
                DisplayName = Reference.ReferencedHost?.Name;
            }

            InitTemplate();
        }

        /// <summary>
        /// Copies template, unit description and image from the reference's value data. When the
        /// reference or its value data is null, all three keep their current values.
        /// </summary>
        public void InitTemplate()
        {
            if (Reference?.ValueData != null)
            {
                ValueTemplate = Reference.ValueData.Template;
                Unit = Reference.ValueData.UnitDescription;
                Image = Reference.ValueData.GetImage();
            }
        }

        /// <summary>
        /// Returns null when the reference has no resolved host or this command has no Host.
        /// Otherwise it builds a control for the first value control whose ValueName equals the
        /// referenced property name, and returns null if none matches.
        /// </summary>
        private TelvaZo.Common.ControlBase CreateTemplate()
        {
            if (Reference.ReferencedHost == null)
            {
                // Not connected -> null as Template
                return null;
            }

            if (Host == null)
            {
                // Invalid Host -> null as Template
                return null;
            }

            List<BOSCommon.NameSpace.ValueControlTypeInfo> controls = Reference.ReferencedHost.NodeTypeInfo.GetValueControls();

            TelvaZo.Common.ControlBase control = null;

            foreach (BOSCommon.NameSpace.ValueControlTypeInfo typeInfo in controls)
            {
                if (typeInfo.ValueName == Reference.PropertyName)
                {
                    control = TelvaZo.Helpers.ControlBuilder.GetControl(Host, typeInfo, Reference.ReferencedHost.Path, Reference.ReferencedHost.Name, TelvaZo.Helpers.ControlTextEnum.ValueInfo, null, false);
                    break;
                }
            }

            return control;
        }

        /// <summary>
        /// Writes Value through the reference only when Enabled, and returns Continue in both
        /// cases.
        /// </summary>
        public override ExecuteResult Execute()
        {
            if (Enabled)
            {
                Reference.Value = Value;
            }
            return ExecuteResult.Continue;
        }

        public string GetImage()
        {
            return Image;
        }

        /// <summary>
        /// Delegates hashing to Reference, which must be non-null here.
        /// </summary>
        public override int GetHashCode()
        {
            return Reference.GetHashCode();
        }

        #endregion Public Methods
    }
}
