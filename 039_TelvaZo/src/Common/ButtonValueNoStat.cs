/*
 * Base for value-bound buttons with no status display. It derives straight from ButtonBase, and
 * OnCreate attaches an empty value reference after the base defaults. Being an IValueControl, its
 * ObjectValue host is what ButtonBase.OnInit searches for a custom long-press form.
 */
using System.Runtime.Serialization;
using BOSCommon.Interfaces;
using BOSCommon.Object.Attributes;
using TelvaZo.References;

namespace TelvaZo.Common
{
    public abstract class ButtonValueNoStat : ButtonBase, IValueControl
    {
        protected ButtonValueNoStat()
        {
        }

        protected ButtonValueNoStat(SerializationInfo info, StreamingContext ctxt)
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

        [SettingInfo(DisplayName = "Value", Description = "Object's value controlled by this user control.", TemplateIgnore = true, OldSerName = "CMObjectPropertyName")]
        public ThemeValueReference ObjectValue
        {
            get => obejctValue;
            set
            {
                obejctValue = value;
                OnPropertyChanged("ObjectValue");
            }
        }
    }
}
