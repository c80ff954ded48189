using BOSCommon.Drawing;
using BOSCommon.Interfaces;
using BOSCommon.Object.Attributes;
using TelvaZo.Common.Enums;
using TelvaZo.Helpers;
using TelvaZo.References;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace TelvaZo.Common
{
    /// <summary>
    /// Base implementation of a theme button with numeric status
    /// </summary>
    public abstract class ButtonWithNumStatusBase : ButtonBase
    {
        #region Protected Constructors

        /// <summary>
        /// Create a new instance of <see cref="ButtonWithNumStatusBase"/>
        /// </summary>
        protected ButtonWithNumStatusBase()
        {
        }

        /// <summary>
        /// Create a new instance of <see cref="ButtonWithNumStatusBase"/> using an existing <see cref="SerializationInfo"/>
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that contains the information required to serialize the <see cref="ButtonWithNumStatusBase"/></param>
        /// <param name="ctxt">The <see cref="StreamingContext"/> that contains the source and destination of the serialized object.</param>
        protected ButtonWithNumStatusBase(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        #endregion Protected Constructors

        #region Public Methods

        /// <summary>
        /// Defaults for a new control. Colours left Empty mean no custom bar colour is chosen;
        /// steps 10 and arc 270 give 10% steps and 23 possible labels.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            ReadOnly = false;
            ShowStatusText = true;
            ShowStatusBar = false;
            StatusBarForeColor = Color.Empty;
            StatusBarBackColor = Color.Empty;
            HandleColor = Color.White;
            PercentBarType = BarType.Rising;
            StatusBarSteps = 10;
            // Starts with an empty list so StatusValues is non-null on new controls.
            StatusValues = [];
            SliderHandle = false;
            FormSliderHandle = false;
            ArcSize = 270;
            GradientType = GradientType.None;
            RoundSliderLabels = 5;
            UpdateValuesWhileSliding = false;
            StatusBarGradientStartColor = Color.Empty;
            StatusBarGradientMiddleColor = Color.Empty;
        }

        protected override void OnInit()
        {
            base.OnInit();
            // Snaps the step count to a divisor of 100 so each step is a whole percentage, e.g. 7
            // becomes 10 (steps of 10%).
            StatusBarSteps = GetNearestFactor(StatusBarSteps);

            // Guards the value; GetNearestFactor already never returns below 1, but an override
            // might.
            if (StatusBarSteps < 1)
                StatusBarSteps = 1;

            // Snapping runs before the arc limit, so a value of 30 first becomes 50, is clamped by
            // the setter to 30, then reduced below by the arc limit.
            RoundSliderLabels = GetNearestFactor(RoundSliderLabels);
            if (RoundSliderLabels < 1)
                RoundSliderLabels = 1;

            // The limit depends on ArcSize, so ArcSize must already be final when OnInit runs.
            int maxLabels = GetMaxRoundSliderLabels();
            // The capped value need not divide 100; for 270 degrees a snapped 25 becomes 23.
            if (RoundSliderLabels > maxLabels)
                RoundSliderLabels = maxLabels;
        }

        /// <summary>
        /// Allows one label per 12 degrees of arc: 270 gives 23, 360 gives 30, and the minimum arc
        /// of 120 gives 10. Never less than 1.
        /// </summary>
        private int GetMaxRoundSliderLabels() => Math.Max(1, (int)Math.Round(30d * ArcSize / 360d));

        #endregion Protected Methods


        #region Public Properties

        /// <summary>
        /// Gets value indication if UI contains setting for round slider
        /// </summary>
        [SettingInfo(Hidden = true)]
        public abstract bool ShowRoundSliderSetting { get; }
        /// <summary>
        /// Gets value indication if UI contains setting for linear slider
        /// </summary>
        [SettingInfo(Hidden = true)]
        public abstract bool ShowLinearSliderSettings { get; }
        /// <summary>
        /// Gets value indication if UI contains setting for bar value
        /// </summary>
        [SettingInfo(Hidden = true)]
        public abstract bool ShowBarType { get; }
        [SettingInfo(Hidden = true)]
        public virtual bool ShowStatusBarSettings
        {
            get => showStatusBarSettings;
            // The slider handle, colour change, fore colour and gradient visibility flags are
            // computed from this value, so their notifications are raised here as well.
            set
            {
                showStatusBarSettings = value;
                OnPropertyChanged("ShowSliderHandleSetting");
                OnPropertyChanged("ShowChangeColorSettings");
                OnPropertyChanged("ShowStatusBarForeColor");
                OnPropertyChanged("ShowGradient");
                OnPropertyChanged("ShowGradientStart");
                OnPropertyChanged("ShowGradientMiddle");
                OnPropertyChanged("ShowStatusBarSettings");
            }
        }
        /// <summary>
        /// Gets or sets a value indication if UI contains bar setting
        /// </summary>
        [SettingInfo(Hidden = true)]
        public virtual bool ShowBarSetting
        {
            get => showBarSetting;
            set
            {
                showBarSetting = value;
                OnPropertyChanged("ShowBarSetting");
            }
        }
        /// <summary>
        /// Gets value indicating if control is a slider form, default false
        /// </summary>
        [SettingInfo(Hidden = true)]
        public virtual bool IsSliderForm => false;
        /// <summary>
        /// Gets value indication if UI contains setting for slider handle
        /// </summary>
        [SettingInfo(Hidden = true)]
        public bool ShowSliderHandleSetting => ShowStatusBarSettings && !IsSliderForm;
        /// <summary>
        /// Gets value indication if UI contains setting for Form slider handle
        /// </summary>
        [SettingInfo(Hidden = true)]
        public bool ShowFormSliderHandleSetting => ShowRoundSliderSetting || IsSliderForm;
        /// <summary>
        /// Gets or sets a value indication if UI contains setting for changing button back color
        /// </summary>
        [SettingInfo(Hidden = true)]
        public bool ShowChangeColorSettings => ShowStatusBarSettings && !IsSliderForm;
        /// <summary>
        /// Gets or sets a value indication if UI contains setting for changing status text
        /// </summary>
        [SettingInfo(Hidden = true)]
        public bool ShowStatusTextSetting => !IsSliderForm;
        /// <summary>
        /// Gets or sets color when value is <see langword="true"/>
        /// </summary>
        public Color BackColorTrue
        {
            get => backColorTrue;
            set
            {
                backColorTrue = value;
                OnPropertyChanged("BackColorTrue");
            }
        }
        /// <summary>
        /// Gets or sets color when value is <see langword="true"/>
        /// </summary>
        [SettingInfo(Hidden = true)]
        public Color TextColorTrue
        {
            get => textColorTrue;
            set
            {
                textColorTrue = value;
                OnPropertyChanged("TextColorTrue");
            }
        }
        /// <summary>
        /// Gets or sets a value indication if UI contains setting with handle color
        /// </summary>
        [SettingInfo(Hidden = true)]
        public bool ShowHandleColorSetting => ShowRoundSliderSetting && FormSliderHandle;
        /// <summary>
        /// Gets value indication if UI contains setting for gradient middle
        /// </summary>
        [SettingInfo(Hidden = true)]
        public bool ShowRoundSliderGradientMiddle => GradientType == GradientType.ThreeColor && ShowRoundSliderSetting;
        /// <summary>
        /// Gets value indication if UI contains setting for gradient end
        /// </summary>
        [SettingInfo(Hidden = true)]
        public bool ShowRoundSliderGradientEnd => (GradientType == GradientType.TwoColor || GradientType == GradientType.ThreeColor) && ShowRoundSliderSetting;
        /// <summary>
        /// Gets value indication if UI contains setting for progress bar foreground color.
        /// </summary>
        [SettingInfo(Hidden = true)]
        public bool ShowStatusBarForeColor => ShowStatusBarSettings;
        /// <summary>
        /// Gets or sets a value indication if text is isplayed
        /// </summary>
        [SettingInfo(DisplayName = "Show Text", Category = "\tStatus", Description = "Show status text on button.", FilterPropertyName = "ShowStatusTextSetting", FilterPropertyValue = true)]
        public bool ShowStatusText
        {
            get => showStatusText;
            set
            {
                showStatusText = value;
                OnPropertyChanged("ShowStatusText");
            }
        }
        /// <summary>
        /// Gets or sets text associated with values
        /// </summary>
        [SettingInfo(DisplayName = "Status Values", Category = "\tStatus", Description = "Text descriptions corresponding to controlled property's values.", Editor = "Theme.TypeEditors.ValueTextClassTypeEditor", OldSerName = "ValueTextArray")]
        public List<ValueTextClass> StatusValues
        {
            get => statusValues;
            set
            {
                statusValues = value;
                OnPropertyChanged("StatusValues");
            }
        }
        /// <summary>
        /// Gets or sets value indicating if status bar is visible
        /// </summary>
        [SettingInfo(DisplayName = "Show Bar", Category = "\tStatus", Description = "Show status bar.", FilterPropertyName = "ShowBarSetting", FilterPropertyValue = true)]
        public bool ShowStatusBar
        {
            get => showStatusBar;
            set
            {
                showStatusBar = value;
                OnPropertyChanged("ShowStatusBar");
            }
        }
        /// <summary>
        /// Gets or sets step value which defines how many values are displayed
        /// </summary>
        [SettingInfo(DisplayName = "Bar Steps", Category = "\tStatus", Description = "Settable values are in equal steps from 0 to 100 with step size of 100/NumberOfButtons.", FilterPropertyName = "ShowStatusBarSettings", FilterPropertyValue = true, TemplateSettable = true)]
        [Browsable(true)]
        public int StatusBarSteps
        {
            get => statusBarSteps;
            set
            {
                statusBarSteps = value;
                OnPropertyChanged("StatusBarSteps");
            }
        }
        /// <summary>
        /// Gets or sets value indicating if status bar is in rising or other direction
        /// </summary>
        [SettingInfo(DisplayName = "Bar Type", Category = "\tStatus", Description = "Order of displayed values on PercentSetter's form.", FilterPropertyName = "ShowBarType", FilterPropertyValue = true, TemplateSettable = true)]
        public BarType PercentBarType
        {
            get => percentBarType;
            set
            {
                percentBarType = value;
                OnPropertyChanged("PercentBarType");
            }
        }
        /// <summary>
        /// Gets or sets value indicating if slider handle is shown
        /// </summary>
        [SettingInfo(DisplayName = "Slider Handle", Category = "\tStatus", Description = "Show slider handle", FilterPropertyName = "ShowSliderHandleSetting", FilterPropertyValue = true, TemplateSettable = true)]
        public bool SliderHandle
        {
            get => sliderHandle;
            set
            {
                sliderHandle = value;
                OnPropertyChanged("SliderHandle");
            }
        }
        /// <summary>
        /// Gets or sets value indicating if round slider contains custom color
        /// </summary>
        [SettingInfo(DisplayName = "Form Slider Handle", Category = "\tStatus", Description = "Use custom color for round slider handle.", FilterPropertyName = "ShowFormSliderHandleSetting", FilterPropertyValue = true, TemplateSettable = true)]
        public bool FormSliderHandle
        {
            get => formSliderHandle;
            set
            {
                formSliderHandle = value;
                // The handle colour setting is visible only when this flag is set, so its
                // visibility is refreshed first.
                OnPropertyChanged("ShowHandleColorSetting");
                OnPropertyChanged("FormSliderHandle");
            }
        }
        /// <summary>
        /// Gets or sets value indicating if round slider is read only
        /// </summary>
        [SettingInfo(DisplayName = "Read Only", Category = "\tStatus", Description = "Show round slider as read-only gauge.", FilterPropertyName = "ShowRoundSliderSetting", FilterPropertyValue = true, TemplateSettable = true)]
        public bool ReadOnly
        {
            get => readOnly;
            set
            {
                readOnly = value;
                OnPropertyChanged("ReadOnly");
            }
        }
        /// <summary>
        /// Gets or sets total angle span of the round slider.
        /// </summary>
        [SettingInfo(DisplayName = "Arc Size", Category = "\tStatus", Description = "Total angle span of the round slider.", FilterPropertyName = "ShowRoundSliderSetting", FilterPropertyValue = true, TemplateSettable = true)]
        public int ArcSize
        {
            get => _arcSize;
            set
            {
                // Clamps to 120..360 degrees, e.g. 90 becomes 120 and 400 becomes 360.
                _arcSize = value < 120
                    ? 120 : value > 360
                    ? 360 : value;
                OnPropertyChanged("ArcSize");
            }
        }
        /// <summary>
        /// Gets or sets value when status is <see langword="false"/>
        /// </summary>
        [SettingInfo(DisplayName = "Bar Background Color", Category = "\tStatus", Description = "Icon color for value false.", FilterPropertyName = "ShowStatusBarSettings", FilterPropertyValue = true, TemplateSettable = true, OldSerName = "StatusLightColorOff")]
        public Color StatusBarBackColor
        {
            get => statusBarBackColor;
            set
            {
                statusBarBackColor = value;
                OnPropertyChanged("StatusBarBackColor");
            }
        }
        /// <summary>
        /// Gets or sets value when status is <see langword="true"/>
        /// </summary>
        [SettingInfo(DisplayName = "Bar Foreground / Gradient End Color", Category = "\tStatus", Description = "Solid status bar color, or end color when a gradient is enabled.", FilterPropertyName = "ShowStatusBarForeColor", FilterPropertyValue = true, TemplateSettable = true, OldSerName = "StatusLightColorOn")]
        public Color StatusBarForeColor
        {
            get => statusBarForeColor;
            set
            {
                statusBarForeColor = value;
                OnPropertyChanged("StatusBarForeColor");
            }
        }
        /// <summary>
        /// Gets or sets coloring of round slider handle
        /// </summary>
        [SettingInfo(DisplayName = "Form Slider Handle Color", Category = "\tStatus", Description = "Color for round slider handle.", FilterPropertyName = "ShowHandleColorSetting", FilterPropertyValue = true, TemplateSettable = true)]
        public Color HandleColor
        {
            get => handleColor;
            set
            {
                handleColor = value;
                OnPropertyChanged("HandleColor");
            }
        }
        /// <summary>
        /// Gets or sets gradient type selection
        /// </summary>
        [SettingInfo(DisplayName = "Color Gradient", Category = "\tStatus", FilterPropertyName = "ShowGradient", FilterPropertyValue = true, TemplateSettable = true)]
        public GradientType GradientType
        {
            get => _gradientType;
            set
            {
                // Returning on an unchanged value keeps the dependent visibility notifications
                // from firing needlessly.
                if (_gradientType == value)
                    return;
                _gradientType = value;
                // The visibility flags of the gradient start, middle and end colours are computed
                // from GradientType, so each is raised for the editor to refresh.
                OnPropertyChanged("ShowRoundSliderGradientMiddle");
                OnPropertyChanged("ShowRoundSliderGradientEnd");
                OnPropertyChanged("ShowGradientStart");
                OnPropertyChanged("ShowGradientMiddle");
                OnPropertyChanged("GradientType");
            }
        }
        /// <summary>
        /// Gets or sets value indicating if button contains settings for gradient
        /// </summary>
        [SettingInfo(Hidden = true)]
        public bool ShowGradient
        {
            get => ShowStatusBarSettings;
            // No backing field; the value always mirrors ShowStatusBarSettings, and setting only
            // raises the change notification.
            private set => OnPropertyChanged("ShowGradient");
        }
        /// <summary>
        /// Gets or sets value showing if start gradient setting is visible on interface
        /// </summary>
        [SettingInfo(Hidden = true)]
        public bool ShowGradientStart => (GradientType == GradientType.TwoColor || GradientType == GradientType.ThreeColor) && ShowStatusBarSettings;
        /// <summary>
        /// Gets or sets value showing if middle gradient setting is visible on UI
        /// </summary>
        [SettingInfo(Hidden = true)]
        public bool ShowGradientMiddle => GradientType == GradientType.ThreeColor && ShowStatusBarSettings;

        /// <summary>
        /// Gets or sets start of gradient color
        /// </summary>
        [SettingInfo(DisplayName = "Gradient Start Color", Category = "\tStatus", Description = "Start of gradient color.", FilterPropertyName = "ShowGradientStart", FilterPropertyValue = true, TemplateSettable = true)]
        public Color StatusBarGradientStartColor
        {
            get => statusBarGradientStartColor;
            set
            {
                statusBarGradientStartColor = value;
                OnPropertyChanged("StatusBarGradientStartColor");
            }
        }
        /// <summary>
        /// Gets or sets middle of gradient color
        /// </summary>
        [SettingInfo(DisplayName = "Gradient Middle Color", Category = "\tStatus", Description = "Middle of gradient color.", FilterPropertyName = "ShowGradientMiddle", FilterPropertyValue = true, TemplateSettable = true)]
        public Color StatusBarGradientMiddleColor
        {
            get => statusBarGradientMiddleColor;
            set
            {
                statusBarGradientMiddleColor = value;
                OnPropertyChanged("StatusBarGradientMiddleColor");
            }
        }
        /// <summary>
        /// Gets or sets a value indication if back color is set based on boolean
        /// </summary>
        [SettingInfo(DisplayName = "Change Back Color", Category = "\tStatus", FilterPropertyName = "ShowChangeColorSettings", FilterPropertyValue = true)]
        public bool ChangeBackColor
        {
            get => changeBackColor;
            set
            {
                changeBackColor = value;
                OnPropertyChanged("ChangeBackColor");
            }
        }
        /// <summary>
        /// Gets or sets value indicates if text color is changed based on boolean value
        /// </summary>
        [SettingInfo(DisplayName = "Change Text Color", Category = "\tStatus", FilterPropertyName = "ShowChangeColorSettings", FilterPropertyValue = true)]
        public bool ChangeTextColor
        {
            get => changeTextColor;
            set
            {
                changeTextColor = value;
                OnPropertyChanged("ChangeTextColor");
            }
        }
        /// <summary>
        /// Gets or sets if <see cref="ButtonWithNumStatusBase"/> should send new values continuously while percent Slider is sliding. By default <see cref="bool"/> value is <see langword="false"/>
        /// </summary>
        [SettingInfo(DisplayName = "Update Values While Sliding", Category = "Operation", Description = "The percent slider sends values while sliding.", FilterPropertyName = "ShowStatusBarSettings", FilterPropertyValue = true, TemplateSettable = true)]
        public bool UpdateValuesWhileSliding
        {
            get => updateValuesWhileSliding;
            set
            {
                updateValuesWhileSliding = value;
                OnPropertyChanged("UpdateValuesWhileSliding");
            }
        }
        /// <summary>
        /// Gets or sets how many numeric labels are displayed around the round slider.
        /// </summary>
        [SettingInfo(DisplayName = "Bar Labels", Category = "\tStatus", Description = "Defines how many numeric labels are displayed around the round slider.", FilterPropertyName = "ShowRoundSliderSetting", FilterPropertyValue = true, TemplateSettable = true)]
        public int RoundSliderLabels
        {
            get => _roundSliderLabels;
            set
            {
                // Clamps to 1..30, matching the most labels a full 360 degree arc allows.
                _roundSliderLabels = value < 1
                    ? 1 : value > 30
                    ? 30 : value;
                OnPropertyChanged("RoundSliderLabels");
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Returns the smallest divisor of 100 that is at least the given value, so steps divide
        /// 0..100 evenly. Examples: 3 gives 4, 6 gives 10, 30 gives 50, 0 or less gives 1. Any
        /// value above 100 finds no divisor and also returns 1.
        /// </summary>
        public virtual int GetNearestFactor(int divider)
        {
            for (int i = 1; i <= 100; i++)
            {
                if(100 % i == 0 && i >= divider)
                    return i;
            }
            return 1;
        }

        /// <summary>
        /// Applies the base configuration first, then bar and colour defaults for the style;
        /// controls without status bar settings keep whatever the base set.
        /// </summary>
        public override void AutoConfigure()
        {
            base.AutoConfigure();
            if (!ShowStatusBarSettings)
                return;
            // Any other style leaves the three flags as they were.
            switch (Style)
            {
                case ButtonBaseStyle.Automatic:
                    // For Automatic the flags are checked in order Iconic, Control, Button, so the
                    // first matching one decides.
                    if(Iconic)
                    {
                        ShowStatusBar = false;
                        ChangeTextColor = true;
                        ChangeBackColor = false;
                    }
                    else if(Control)
                    {
                        ShowStatusBar = true;
                        ChangeTextColor = false;
                        ChangeBackColor = false;
                    }
                    else if(Button)
                    {
                        ShowStatusBar = false;
                        ChangeTextColor = false;
                        ChangeBackColor = true;
                    }
                    else //Default
                    {
                        ShowStatusBar = false;
                        ChangeTextColor = false;
                        ChangeBackColor = false;
                    }
                    break;
                case ButtonBaseStyle.Control:
                    ShowStatusBar = true;
                    ChangeTextColor = false;
                    ChangeBackColor = false;
                    break;
                case ButtonBaseStyle.Button:
                    ShowStatusBar = false;
                    ChangeTextColor = false;
                    ChangeBackColor = true;
                    break;
                case ButtonBaseStyle.Icon:
                    ShowStatusBar = false;
                    ChangeTextColor = true;
                    ChangeBackColor = false;
                    break;
            }
        }

        /// <summary>
        /// Copies the status settings from a template control. ctl must be a
        /// ButtonWithNumStatusBase; any other type makes the cast null and the first property
        /// access throws.
        /// </summary>
        public override void SetTemplate(IThemeControl ctl, bool image)
        {
            base.SetTemplate(ctl, image);
            // StatusValues, ChangeBackColor, ChangeTextColor and the true colours are not copied
            // here.
            var template = ctl as ButtonWithNumStatusBase;
            ReadOnly = template.ReadOnly;
            ShowStatusBar = template.ShowStatusBar;
            StatusBarForeColor = template.StatusBarForeColor;
            StatusBarBackColor = template.StatusBarBackColor;
            ShowStatusText = template.ShowStatusText;
            // Copied raw; it is snapped to a divisor of 100 only when OnInit runs.
            StatusBarSteps = template.StatusBarSteps;
            PercentBarType = template.PercentBarType;
            SliderHandle = template.SliderHandle;
            FormSliderHandle = template.FormSliderHandle;
            HandleColor = template.HandleColor;
            // Assigned before RoundSliderLabels; the label setter clamps only to 1..30, so the arc
            // limit is re-applied in OnInit.
            ArcSize = template.ArcSize;
            GradientType = template.GradientType;
            UpdateValuesWhileSliding = template.UpdateValuesWhileSliding;
            RoundSliderLabels = template.RoundSliderLabels;
            StatusBarGradientStartColor = template.StatusBarGradientStartColor;
            StatusBarGradientMiddleColor = template.StatusBarGradientMiddleColor;
        }

        #endregion Public Methods

        #region Private Fields

        private GradientType _gradientType;
        private int _arcSize;
        private bool showStatusBarSettings;
        private bool showBarSetting;
        private Color backColorTrue;
        private Color textColorTrue;
        private bool showStatusText;
        private List<ValueTextClass> statusValues;
        private bool showStatusBar;
        private int statusBarSteps;
        private BarType percentBarType;
        private bool sliderHandle;
        private bool formSliderHandle;
        private bool readOnly;
        private Color statusBarBackColor;
        private Color statusBarForeColor;
        private Color handleColor;
        private Color statusBarGradientStartColor;
        private Color statusBarGradientMiddleColor;
        private bool changeBackColor;
        private bool changeTextColor;
        private bool updateValuesWhileSliding;
        private int _roundSliderLabels;

        #endregion Private Fields
    }
}
