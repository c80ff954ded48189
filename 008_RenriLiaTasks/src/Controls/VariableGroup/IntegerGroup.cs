/*
 * A panel control that shows one integer value, where ControlType selects how it is shown and
 * edited. The Hidden boolean properties are derived from ControlType and SliderSetterType, and
 * SettingInfo filters name them to show or hide the other settings, so every setter of an input
 * raises change notifications for each derived flag that reads it. OnCreate gives a new instance
 * its defaults, OnInit lists the values read through CMObject, and SetTemplate copies settings
 * from an Integer template.
 */
using BOSCommon.Helpers.Namespace;
using BOSCommon.Interfaces;
using BOSCommon.Node.Interfaces;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using TelvaZo.Common;
using TelvaZo.Common.Enums;
using TelvaZo.Controls;
using TelvaZo.References;
using System.Runtime.Serialization;

namespace RenriLia.Tasks.Controls.VariableGroup
{
    [Serializable]
    [ControlInfo(DisplayName = "IntegerGroup", Icon = "Scene.svg", Parents = "TelvaZo.Controls.Frame, " +
        "TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class IntegerGroup : ButtonObjectWithNumStatus, IVariableGroup, IValueDataInteger, IValueDataControl
    {
        private bool allowRun;
        private bool allowSettings;
        private bool allowRename;
        private bool hasTemplate;
        private string unit;
        private bool showValue;
        private IntControlType controlType;
        private SliderSetterType sliderSetterType;
        private int deltaValue;
        private int maxValue;
        private int minValue;
        private int fixedValue;

        /// <summary>
        /// Leaves every field at its CLR default; the working defaults are assigned in OnCreate.
        /// </summary>
        public IntegerGroup()
        {
        }

        /// <summary>
        /// Used for deserialization; it passes the data to the base constructor and sets no
        /// defaults.
        /// </summary>
        public IntegerGroup(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            // The base runs first, so the assignments below take precedence over any value it sets
            // for the same members, such as Image.
            base.OnCreate();

            // InfoLabel makes every ControlType-derived flag below false, so the slider, bar and
            // min/max settings start hidden.
            ControlType = IntControlType.InfoLabel;
            base.Image = new ImageReference("Scenes\\Lights.svg");
            Unit = "";
            // Step 1 over a 0 to 100 range, so an up/down control needs 100 steps to cross the
            // whole range.
            DeltaValue = 1;
            MaxValue = 100;
            MinValue = 0;
            AllowSettings = true;
            AllowRun = true;
            AllowRename = true;
            SliderSetterType = SliderSetterType.LinearSlider;
            ShowValue = false;
        }

        #region Group properties

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ButtonSettable => AllowRun || AllowSettings;

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool IsSliderForm => ControlType == IntControlType.SliderForm;

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ShowStatusBarSettings => ControlType == IntControlType.StatusButton ||
                                                      ControlType == IntControlType.SliderForm;

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ShowBarSetting => ControlType == IntControlType.StatusButton;

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ShowLinearSliderSettings
        {
            get {
                // Example: StatusButton with LinearSlider gives true, the same with RoundSlider
                // gives false, and InfoLabel gives false whatever the slider type.
                var ct = ControlType;

                return (ct == IntControlType.StatusButton || ct == IntControlType.SliderForm)
                && SliderSetterType != SliderSetterType.RoundSlider;
            }
        }

        [SettingInfoAttribute(Hidden = true)]
        public bool SettableMinMax
        {
            get
            {
                var ct = ControlType;
                // Drives the filter on MaxValue and MinValue, so the range can be edited only for
                // these four control types.
                return ct == IntControlType.UpDowmSender || ct == IntControlType.StatusButton || ct == IntControlType.SliderForm
                    || ct == IntControlType.UpDownForm;
            }
        }

        [SettingInfo(Hidden = true)]
        public override bool ShowRoundSliderSetting => ShowStatusBarSettings && SliderSetterType == SliderSetterType.RoundSlider;

        [SettingInfo(Hidden = true)]
        public override bool ShowBarType => ShowStatusBarSettings && SliderSetterType == SliderSetterType.LinearSlider;

        [SettingInfo(Hidden = true)]
        public bool ShowSliderSetterType
        {
            get
            {
                var ct = ControlType;
                // Same condition as ShowStatusBarSettings; it gates the Slider Type setting.
                return ct == IntControlType.StatusButton || ct == IntControlType.SliderForm;
            }
        }

        /// <summary>
        /// Get current group type
        /// </summary>
        [SettingInfo(Hidden = true)]
        public string GroupType => "Integer";

        #endregion Group properties

        #region Group settings

        [SettingInfo(DisplayName = "Allow Run", Category = "Properties", Description = "Allow running of the Boolean Group by clicking on the button.")]
        public bool AllowRun
        {
            get { return allowRun; }
            set
            {
                allowRun = value;
                // ButtonSettable is computed from this value, so its notification must be raised
                // as well.
                OnPropertyChanged(nameof(ButtonSettable));
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Allow group settings from touch screen
        /// </summary>
        [SettingInfo(DisplayName = "Allow Settings", Category = "Properties", Description = "Allow setting Boolean Group properties from client.")]
        public bool AllowSettings
        {
            get { return allowSettings; }
            set
            {
                allowSettings = value;
                OnPropertyChanged(nameof(ButtonSettable));
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Allow changing name, icon and active image
        /// </summary>
        [SettingInfo(DisplayName = "Allow Rename", Category = "Properties", Description = "Allow Boolean Group rename and icon change.")]
        public bool AllowRename
        {
            get { return allowRename; }
            set { allowRename = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Has assigned settings templates
        /// </summary>
        [SettingInfoAttribute(Hidden = true)]
        public bool HasTemplate
        {
            get { return hasTemplate; }
            set { hasTemplate = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// UI control type
        /// </summary>
        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType => "RenriLia.Tasks.Controls.VariableGroupControl";

        #endregion Group settings

        protected override void OnInit()
        {
            base.OnInit();

            // When CMObject is null, no read list is set.
            if (CMObject != null)
            {
                // Assigns a new list, replacing any the base OnInit set, rather than appending to
                // it.
                CMObject.ReadValues = [
                    "Value",
                    "Unit",
                    "Name",
                    "Icon",                    
                ];
            }
        }

        #region Settings

        /// <summary>
        /// Shown only while ShowEnumValues is false; Translate marks the unit text for translation.
        /// </summary>
        [SettingInfo(DisplayName = "Unit", Category = "\tStatus", Description = "Value unit.",
            FilterPropertyName = "ShowEnumValues", FilterPropertyValue = false, Translate = true, TemplateSettable = true)]
        public string Unit { get { return unit; } set { unit = value; OnPropertyChanged(); } }

        /// <summary>
        /// Shown only when ControlType is SliderForm.
        /// </summary>
        [SettingInfo(DisplayName = "Show Value", Category = "\tStatus", Description = "Show slider value",
            FilterPropertyName = nameof(ControlType), FilterPropertyValue = IntControlType.SliderForm)]
        public bool ShowValue { get { return showValue; } set { showValue = value; OnPropertyChanged(); } }

        [SettingInfo(DisplayName = "Control Type", Category = "Operation", Description = "Type of integer control.", TemplateSettable = true)]
        public IntControlType ControlType
        {
            get { return controlType; }
            set
            {
                // All eight flags derived from ControlType are re-announced; a new flag that reads
                // ControlType must be added here, or listeners keep its stale value.
                controlType = value;
                OnPropertyChanged(nameof(IsSliderForm));
                OnPropertyChanged(nameof(ShowStatusBarSettings));
                OnPropertyChanged(nameof(ShowRoundSliderSetting));
                OnPropertyChanged(nameof(ShowBarType));
                OnPropertyChanged(nameof(ShowBarSetting));
                OnPropertyChanged(nameof(ShowLinearSliderSettings));
                OnPropertyChanged(nameof(SettableMinMax));
                OnPropertyChanged(nameof(ShowSliderSetterType));
                OnPropertyChanged();
            }
        }

        [SettingInfo(DisplayName = "Slider Type", Category = "\tStatus", Description = "Select whether the slider form is linear or round.",
            FilterPropertyName = nameof(ShowSliderSetterType), FilterPropertyValue = true, TemplateSettable = true)]
        public SliderSetterType SliderSetterType
        {
            get { return sliderSetterType; }
            set
            {
                // Only the three flags that read SliderSetterType are re-announced, because
                // ShowSliderSetterType depends only on ControlType.
                sliderSetterType = value;
                OnPropertyChanged(nameof(ShowLinearSliderSettings));
                OnPropertyChanged(nameof(ShowRoundSliderSetting));
                OnPropertyChanged(nameof(ShowBarType));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Shown only for UpDowmSender and not for UpDownForm, even though both can edit the
        /// min/max range.
        /// </summary>
        [SettingInfo(DisplayName = "Delta Value", Category = "Operation", Description = "Default delta value for up/down form.",
            FilterPropertyName = nameof(ControlType), FilterPropertyValue = IntControlType.UpDowmSender, TemplateSettable = true)]
        public int DeltaValue { get { return deltaValue; } set { deltaValue = value; OnPropertyChanged(); } }

        /// <summary>
        /// The setter stores the value as given; nothing here compares it with MinValue.
        /// </summary>
        [SettingInfo(DisplayName = "Max Value", Category = "Operation", Description = "Maximum value for UpDownSetter's value selection.",
            FilterPropertyName = nameof(SettableMinMax), FilterPropertyValue = true, TemplateSettable = true)]
        public int MaxValue { get { return maxValue; } set { maxValue = value; OnPropertyChanged(); } }

        [SettingInfo(DisplayName = "Min Value", Category = "Operation", Description = "Minimum value for UpDownSetter's value selection.",
            FilterPropertyName = nameof(SettableMinMax), FilterPropertyValue = true, TemplateSettable = true)]
        public int MinValue { get { return minValue; } set { minValue = value; OnPropertyChanged(); } }

        /// <summary>
        /// Shown only when ControlType is ConstantSender; OnCreate leaves it at 0.
        /// </summary>
        [SettingInfo(DisplayName = "Fixed Value", Category = "Operation", Description = "Fixed value for for FixedValueSender.",
            FilterPropertyName = nameof(ControlType), FilterPropertyValue = IntControlType.ConstantSender, TemplateSettable = true)]
        public int FixedValue { get { return fixedValue; } set { fixedValue = value; OnPropertyChanged(); } }

        public override void SetTemplate(IThemeControl ctl, bool image)
        {
            base.SetTemplate(ctl, image);
            // The cast throws InvalidCastException if ctl is not an Integer, so this method must
            // only receive Integer templates.
            var template = (Integer)ctl;

            // Copied through the properties so each change raises its notifications; AllowRun,
            // AllowSettings, AllowRename and HasTemplate are not copied and keep their current
            // values.
            ControlType = template.ControlType;
            Unit = template.Unit;
            DeltaValue = template.DeltaValue;
            MaxValue = template.MaxValue;
            MinValue = template.MinValue;
            PercentBarType = template.PercentBarType;
            FixedValue = template.FixedValue;
            UpdateValuesWhileSliding = template.UpdateValuesWhileSliding;
            SliderSetterType = template.SliderSetterType;
            ShowValue = template.ShowValue;
        }

        #endregion Settings
    }
}
