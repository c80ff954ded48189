/*
 * Base for status buttons bound to one value of an object. OnCreate attaches an empty value
 * reference, and OnInit reads that reference's template into two display settings. As an
 * IValueControl, it also lets ButtonBase.OnInit use the value's host to find a custom long-press
 * form.
 */
using System.Runtime.Serialization;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.Object.Attributes;
using TelvaZo.References;

namespace TelvaZo.Common
{
    public abstract class ButtonValue : ButtonWithStatusBase, IValueControl
    {
        protected ButtonValue()
        {
        }

        protected ButtonValue(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        #region Creation

        protected override void OnCreate()
        {
            base.OnCreate();

            ObjectValue = new ThemeValueReference();
        }
        #endregion

        private ThemeValueReference obejctValue;

        [SettingInfo(DisplayName = "Value", Category = "\t\t\t\t\t\t\t\t\t\t\t\tValue", Description = "Object's value controlled by this user control.", TemplateIgnore = true, OldSerName = "CMObjectPropertyName")]
        public ThemeValueReference ObjectValue
        {
            get => obejctValue;
            set
            {
                obejctValue = value;
                OnPropertyChanged("ObjectValue");
            }
        }

        /// <summary>
        /// Hidden flag recomputed in OnInit from the bound value's template.
        /// </summary>
        private bool hasTemplate;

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

        private string valueTemplate;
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
        protected override void OnInit()
        {
            base.OnInit();

            // A null ObjectValue, a null ValueData or an empty template all give false.
            HasTemplate = !string.IsNullOrEmpty(ObjectValue?.ValueData?.Template);
            // Without a template, the setting shows the "[Empty]" placeholder instead of null.
            // Both values are overwritten on every initialisation.
            ValueTemplate = HasTemplate? ObjectValue?.ValueData?.Template : "[Empty]";
        }
    }
}
