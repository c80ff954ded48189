/*
 * Provides an integer value control whose ControlType selects how it is shown and edited. Hidden
 * boolean properties computed from ControlType and SliderSetterType tell the settings editor which
 * options apply. The ControlType and SliderSetterType setters raise change notifications for every
 * such flag that depends on them. SetTemplate copies the whole configuration from another Integer.
 * GetNearestFactor finds a divisor of the value range at or above a requested count. Changing the
 * slider type also adjusts the status bar back color between empty and a light grey default.
 */
using System;
using BOSCommon;
using BOSCommon.Object.Attributes;
using BOSCommon.Helpers.Namespace;
using System.Runtime.Serialization;
using BOSCommon.Node.Interfaces;
using TelvaZo.Nodes;
using TelvaZo.Common;
using TelvaZo.Common.Enums;
using BOSCommon.References;
using BOSCommon.Interfaces;
using BOSCommon.Helpers;
using BOSCommon.Drawing;

namespace TelvaZo.Controls
{
    [ControlInfo(DisplayName = "Integer", Icon = "ThemeInteger.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo", Info = "Control for displaying and setting integer values. Can be configured as a Label, UpDownSetter, KeypadSetter, SliderSetter, EnumSetter or an EnumLabel.", HasTemplates = true)]
    [Serializable]
    public class Integer : ButtonValueNumStatus, IValueDataInteger
    {
        /// <summary>
        /// Used as the round slider's status bar color when none is set. UpdateStatusBarBackColor
        /// compares against it by equality to tell whether the color is still the default.
        /// </summary>
        private static readonly Color DefaultRoundStatusBackColor = Color.FromArgb(245, 245, 245);

        private SliderSetterType _sliderSetterType;
        private string mUnit;
        private bool mShowValue;
        private IntControlType mControlType;
        private int mDeltaValue;
        private int mMaxValue;
        private int mMinValue;
        private int mFixedValue;

        public Integer() { }

        public Integer(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
            
        }

        /// <summary>
        /// Starts as a label over 0 to 100 with step 1 and a linear slider. The SliderSetterType
        /// setter returns early when the value is unchanged, so the status bar color is only
        /// adjusted if the stored type differed.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            ControlType = IntControlType.Label;
            Image = new ImageReference("Integer.svg");
            Unit = "";
            DeltaValue = 1;
            MaxValue = 100;
            MinValue = 0;
            SliderSetterType = SliderSetterType.Linear;
            ShowValue = false;
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool IsSliderForm
        {
            get { return ControlType == IntControlType.SliderForm; }
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ShowStatusBarSettings
        {
            get { return ControlType == IntControlType.SliderSetter || ControlType == IntControlType.SliderForm; }
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ShowBarSetting
        {
            get => ControlType == IntControlType.SliderSetter;
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ShowLinearSliderSettings
        {
            get { return (ControlType == IntControlType.SliderSetter || ControlType == IntControlType.SliderForm) && SliderSetterType != SliderSetterType.Round; }
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ButtonSettable
        {
            get
            {
                // Lists the types the user can change the value with; labels and FixedValueSender
                // are excluded.
                return ControlType is IntControlType.ModeSetter or IntControlType.EnumSetter
                    or IntControlType.UpDownSetter or IntControlType.KeypadSetter or IntControlType.SliderSetter;
            }
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ButtonForm
        {
            get { return true; }
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType
        {
            get
            {
                return "TelvaZo.Controls.IntegerControl";
            }
        }

        [SettingInfo(Hidden = true)]
        public bool SettableMinMax
        {
            get
            {
                // SliderSetter is not included here, although it is button-settable.
                return ControlType is IntControlType.UpDownSetter or IntControlType.KeypadSetter
                    or IntControlType.FixedValueSender or IntControlType.ModeSetter;
            }
        }


        [SettingInfo(Hidden = true)]
        public override bool ShowRoundSliderSetting
        {
            get { return ShowStatusBarSettings && SliderSetterType == SliderSetterType.Round; }
        }

        [SettingInfo(Hidden = true)]
        public override bool ShowBarType
        {
            get { return ShowStatusBarSettings && SliderSetterType == SliderSetterType.Linear; }
        }

        [SettingInfo(Hidden = true)]
        public bool ShowSliderSetterType
        {
            get { return ControlType == IntControlType.SliderSetter || ControlType == IntControlType.SliderForm; }
        }

        [SettingInfo(Hidden = true)]
        public bool ShowEnumValues
        {
            get { return ControlType == IntControlType.ModeSetter; }
        }

        [SettingInfo(DisplayName = "Unit", Description = "Value unit.", Category = "\tStatus", Translate = true, FilterPropertyName = "ShowEnumValues", FilterPropertyValue = false, TemplateSettable = true)]
        public string Unit
        {
            get { return mUnit; }
            set { mUnit = value; OnPropertyChanged("Unit"); }
        }
        [SettingInfo(DisplayName = "Show Value", Description = "Show slider value", Category = "\tStatus", FilterPropertyName = "ControlType", FilterPropertyValue = IntControlType.SliderForm)]
        public bool ShowValue
        {
            get { return mShowValue; }
            set { mShowValue = value; OnPropertyChanged("ShowValue"); }
        }

        [SettingInfo(DisplayName = "Control Type", Description = "Type of integer control.", Category = "Operation", TemplateSettable = true)]
        public IntControlType ControlType
        {
            get { return mControlType; }
            // Every computed flag that reads ControlType is re-announced here. A new flag that
            // depends on ControlType must be added to this list, or the editor will not refresh
            // it.
            set { mControlType = value; OnPropertyChanged("IsSliderForm"); OnPropertyChanged("ShowStatusBarSettings"); OnPropertyChanged("ShowRoundSliderSetting"); OnPropertyChanged("ShowBarType"); OnPropertyChanged("ShowBarSetting"); OnPropertyChanged("ShowLinearSliderSettings"); OnPropertyChanged("ButtonSettable"); OnPropertyChanged("SettableMinMax"); OnPropertyChanged("ShowSliderSetterType"); OnPropertyChanged("ShowEnumValues"); OnPropertyChanged("ControlType"); }
        }

        [SettingInfo(DisplayName = "Slider Type", Description = "Select whether the slider form is linear or round.", Category = "\tStatus", FilterPropertyName = "ShowSliderSetterType", FilterPropertyValue = true, TemplateSettable = true)]
        public SliderSetterType SliderSetterType
        {
            get => _sliderSetterType;
            set
            {
                // Returning on an unchanged value avoids redundant notifications and another pass
                // of the status bar color rule.
                if (_sliderSetterType == value)
                    return;
                _sliderSetterType = value;
                OnPropertyChanged(nameof(ShowLinearSliderSettings));
                OnPropertyChanged(nameof(ShowRoundSliderSetting));
                OnPropertyChanged(nameof(ShowBarType));
                OnPropertyChanged(nameof(SliderSetterType));
                
                // Runs after the notifications, so the color follows the newly stored slider type.
                UpdateStatusBarBackColor();
            }
        }

        [SettingInfo(DisplayName = "Delta Value", Description = "Default delta value for up/down form.", Category = "Operation", FilterPropertyName = "ControlType", FilterPropertyValue = IntControlType.UpDownSetter, TemplateSettable = true)]
        public int DeltaValue
        {
            get { return mDeltaValue; }
            set { mDeltaValue = value; OnPropertyChanged("DeltaValue"); }
        }
        [SettingInfo(DisplayName = "Max Value", Description = "Maximum value for UpDownSetter's value selection.", Category = "Operation", FilterPropertyName = "SettableMinMax", FilterPropertyValue = true, TemplateSettable = true)]
        public int MaxValue
        {
            get { return mMaxValue; }
            set { mMaxValue = value; OnPropertyChanged("MaxValue"); }
        }
        [SettingInfo(DisplayName = "Min Value", Description = "Minimum value for UpDownSetter's value selection.", Category = "Operation", FilterPropertyName = "SettableMinMax", FilterPropertyValue = true, TemplateSettable = true)]
        public int MinValue
        {
            get { return mMinValue; }
            set { mMinValue = value; OnPropertyChanged("MinValue"); }
        }
        [SettingInfo(DisplayName = "Fixed Value", Description = "Fixed value for for FixedValueSender.", Category = "Operation", FilterPropertyName = "ControlType", FilterPropertyValue = IntControlType.FixedValueSender, TemplateSettable = true)]
        public int FixedValue
        {
            get { return mFixedValue; }
            set { mFixedValue = value; OnPropertyChanged("FixedValue"); }
        }

        /// <summary>
        /// ctl must be an Integer; the explicit cast throws InvalidCastException otherwise. Base
        /// values are copied first, then this class's settings. SliderSetterType goes through its
        /// setter, so the status bar color rule also applies to the copy.
        /// </summary>
        public override void SetTemplate(IThemeControl ctl, bool image)
        {
            base.SetTemplate(ctl, image);
            var integer = (Integer)ctl;
            ControlType = integer.ControlType;
            Unit = integer.Unit;
            DeltaValue = integer.DeltaValue;
            MaxValue = integer.MaxValue;
            MinValue = integer.MinValue;
            PercentBarType = integer.PercentBarType;
            FixedValue = integer.FixedValue;
            UpdateValuesWhileSliding = integer.UpdateValuesWhileSliding;
            SliderSetterType = integer.SliderSetterType;
            ShowValue = integer.ShowValue;
        }

        /// <summary>
        /// Works on the range width count = |Max - Min|. divider is clamped to 1..count, then the
        /// loop returns the first divisor of count at or above it. For example, with 0..100 and
        /// divider 7, it checks 7, 8 and 9, then returns 10. A divider of 0 gives 1, a divider of
        /// 200 clamps to 100 and returns 100, and an empty range (Max equal to Min) returns 1.
        /// </summary>
        public override int GetNearestFactor(int divider)
        {
            var count = Math.Abs(MaxValue - MinValue);
            if (count < 1)
                return 1;
            divider = Math.Clamp(divider, 1, count);
            for (var i = divider; i <= count; i++)
            {
                if((count % i) == 0 && i >= divider)
                    return i;
            }
            return 1;
        }

        /// <summary>
        /// Round with no color set gets the grey default. Linear drops the color back to empty only
        /// while it still equals that default, so a color the user picked survives the switch in
        /// either direction.
        /// </summary>
        private void UpdateStatusBarBackColor()
        {
            if (_sliderSetterType == SliderSetterType.Round)
            {
                if (StatusBarBackColor == Color.Empty) 
                    StatusBarBackColor = DefaultRoundStatusBackColor;
            }
            else if (_sliderSetterType == SliderSetterType.Linear)
            {
                if(StatusBarBackColor == DefaultRoundStatusBackColor)
                    StatusBarBackColor = Color.Empty;
            }
        }
    }
}
