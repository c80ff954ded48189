using BOSCommon.Object.Attributes;
using TelvaZo.Common.Enums;
using TelvaZo.References;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace TelvaZo.Common
{
    /// <summary>
    /// Defines a theme control which controls one object's value
    /// </summary>
    public abstract class ButtonValueNumStatus : ButtonWithNumStatusBase, IValueControl
    {
        #region Protected Constructors

        /// <summary>
        /// Create a new instance of <see cref="ButtonValueNumStatus"/>
        /// </summary>
        protected ButtonValueNumStatus()
        {

        }

        /// <summary>
        /// Create a new instance of <see cref="ButtonValueNumStatus"/> using an existing <see cref="SerializationInfo"/>
        /// </summary>
        /// <param name="info"><see cref="SerializationInfo"/> based on which a new object will be initialized.</param>
        /// <param name="ctxt"><see cref="StreamingContext"/> based on which new object will be initialized.</param>
        protected ButtonValueNumStatus(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {

        }

        #endregion Protected Constructors

        #region Public Methods

        /// <summary>
        /// Called for new controls only; deserialized controls keep the reference read from the
        /// stream.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            // Runs after the base defaults so every newly created control starts with its own
            // empty value reference instead of null.
            ObjectValue = new ThemeValueReference();
        }

        #endregion Public Methods


        #region Public Properties

        /// <summary>
        /// Gets or sets theme contained value of this user control referenced for manipulation
        /// </summary>
        [SettingInfo(DisplayName = "Value", Category = "\t\t\t\t\t\t\t\t\t\t\t\tValue", Description = "Object's value controlled by this user control.", TemplateIgnore = true, OldSerName = "CMObjectPropertyName")]
        public ThemeValueReference ObjectValue
        {
            get => objectValue;
            set
            {
                objectValue = value;
                OnPropertyChanged("ObjectValue");
            }
        }
        [SettingInfo(Hidden = true)]
        public bool HasTemplate
        {
            get => hasTemplate;
            set
            {
                hasTemplate = value;
                OnPropertyChanged("HasTemplate");
            }
        }
        [SettingInfo(DisplayName = "Template", Category = "\t\t\t\t\t\t\t\t\t\t\t\tValue", Description = "Object's value controlled by this user control.", Editor = "Theme.TypeEditors.ValueSettingsTypeEditor", TemplateIgnore = true)]
        public string ValueTemplate
        {
            get => valueTemplate;
            set
            {
                valueTemplate = value;
                OnPropertyChanged("ValueTemplate");
            }
        }

        #endregion Public Properties

        #region Protected Methods

        protected override void OnInit()
        {
            base.OnInit();
            // A template counts as present only when the reference, its value data and the
            // template text are all non-null and the text is non-empty; a null ObjectValue yields
            // false rather than throwing.
            HasTemplate = !string.IsNullOrEmpty(ObjectValue?.ValueData?.Template);
            // When no template exists the editor shows the placeholder "[Empty]", so ValueTemplate
            // is never left null after init.
            ValueTemplate = HasTemplate ? ObjectValue?.ValueData?.Template : "[Empty]";
        }

        #endregion Protected Methods


        #region Private Fields

        private ThemeValueReference objectValue;
        private bool hasTemplate;
        private string valueTemplate;

        #endregion Private Fields
    }
}
