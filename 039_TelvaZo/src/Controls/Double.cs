using System;
using System.Runtime.Serialization;
using BOSCommon.Object;
using BOSCommon.Object.Attributes;
using TelvaZo.Common;
using TelvaZo.Common.Enums;
using BOSCommon.Interfaces;
using BOSCommon.Drawing;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Node.Interfaces;
using BOSCommon.References;

namespace TelvaZo.Controls
{
    /// <summary>
    /// Control for displaying and setting double values.
    /// </summary>
    [Serializable, ControlInfo(DisplayName = "Double", Info = "Control for displaying and setting double values. Can be configured as Label, UpDownSetter, KeypadSetter or an AngleArrow. ",
        Icon = "ThemeDouble.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo", HasTemplates=true)]
    public class Double : ButtonValueNumStatus, IValueDataDouble, IValueDataControl
    {
        #region Default Colors
        /// <summary>
        /// Default status bar back colour for the Round slider type; UpdateStatusBarBackColor
        /// compares against this exact value to tell the default from a user-chosen colour.
        /// </summary>
        private static readonly Color DefaultRoundStatusBackColor = Color.FromArgb(245, 245, 245); // light grad
        #endregion

        private string unit;
        private bool showValue;
        private int decimalPlaces;
        private DoubleControlType controlType;
        private double deltaValue;
        private double maxValue;
        private double minValue;
        private Color arrowColor;
        private float arrowOffset;
        private float endArrowWidth;
        private bool inverseArrow;
        private double statusBarMin;
        private double statusBarMax;

        /// <summary>
        /// Initializes a new instance of the Double class.
        /// </summary>
        public Double() : base() { }
        /// <summary>
        /// Initializes a new instance of the Double class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        public Double(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// Called when the control is created in the host's control set.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            // ControlType is set first so the visibility flags it raises are already correct while
            // the remaining defaults are applied.
            this.ControlType = DoubleControlType.Label;
            this.Image = new ImageReference("Double.svg");

            this.Unit = "";
            this.DecimalPlaces = 1;
            this.DeltaValue = 1;
            // Max is set before min with defaults 100 and 0; neither setter checks the other, so
            // min greater than max is not rejected.
            this.MaxValue = 100;
            this.MinValue = 0;
            this.ArrowColor = Color.White;
            this.ArrowOffset = 0;
            this.EndArrowWidth = 50;
            this.InverseArrow = false;
            StatusBarMin = 0;
            StatusBarMax = 100;
            // Linear is assigned while the field still holds the enum default; if that default is
            // Linear the equality guard skips UpdateStatusBarBackColor here.
            SliderSetterType = SliderSetterType.Linear;
            ShowValue = false;

        }

        #region Public Properties

        /// <summary>
        /// Gets the UI control type name.
        /// </summary>
        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType => "TelvaZo.Controls.DoubleControl";

        /// <summary>
        /// Gets a value that determines whether the control is displayed as a slider form.
        /// </summary>
        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool IsSliderForm => ControlType == DoubleControlType.SliderForm;

        /// <summary>
        /// Gets a value that determines whether status bar's properties should be displayed in the host's form.
        /// </summary>
        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ShowStatusBarSettings =>
            ControlType == DoubleControlType.SliderSetter || ControlType == DoubleControlType.SliderForm;

        /// <summary>
        /// Gets a value that determines whether the bar setting property should be displayed in the host's form.
        /// </summary>
        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ShowBarSetting => ControlType == DoubleControlType.SliderSetter;
        /// <summary>
        /// Gets a value that determines whether linear slider setter's properties should be displayed in the host's form.
        /// </summary>
        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ShowLinearSliderSettings =>
            (ControlType == DoubleControlType.SliderSetter || ControlType == DoubleControlType.SliderForm) &&
            SliderSetterType != SliderSetterType.Round;
        /// <summary>
        /// Gets a value that determines whether the control's type is UpDownSetter, SliderSetter or KeypadSetter.
        /// </summary>
        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ButtonSettable
        {
            get
            {
                // Only the three setter types accept input; Label, SliderForm and AngleArrow
                // display the value only.
                switch (ControlType)
                {
                    case DoubleControlType.UpDownSetter:
                    case DoubleControlType.SliderSetter:
                    case DoubleControlType.KeypadSetter: return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Gets a value that determines whether the min and max values can be settable.
        /// </summary>
        [SettingInfo(Hidden = true)]
        public bool SettableMinMax
        {
            get
            {
                // Min and max apply to SliderForm as well as the setters, unlike ButtonSettable,
                // which leaves SliderForm out.
                switch (ControlType)
                {
                    case DoubleControlType.UpDownSetter:
                    case DoubleControlType.KeypadSetter:
                    case DoubleControlType.SliderForm:
                    case DoubleControlType.SliderSetter:
                        return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Gets a value that determines whether round slider setter's properties should be displayed in the host's form.
        /// </summary>
        [SettingInfo(Hidden = true)]
        public override bool ShowRoundSliderSetting => ShowStatusBarSettings && SliderSetterType == SliderSetterType.Round;
        /// <summary>
        /// Gets a value that determines whether the bar's type property should be displayed in the host's form.
        /// </summary>
        [SettingInfo(Hidden = true)]
        public override bool ShowBarType => ShowStatusBarSettings && SliderSetterType == SliderSetterType.Linear;

        /// <summary>
        /// Slider type is offered for both slider kinds; the linear and round specific settings are
        /// then chosen by SliderSetterType.
        /// </summary>
        [SettingInfo(Hidden = true)]
        public bool ShowSliderSetterType => ControlType == DoubleControlType.SliderSetter || ControlType == DoubleControlType.SliderForm;


        /// <summary>
        /// Gets the constant value true.
        /// </summary>
        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ButtonForm => true;


        /// <summary>
        /// Gets or sets the value unit text.
        /// </summary>
        [SettingInfo(DisplayName = "Unit", Category = "\tStatus",
            Description = "Value unit text.", Translate = true, TemplateSettable = true)]
        public string Unit
        {
            get => unit;
            set
            {
                unit = value;
                this.OnPropertyChanged("Unit");
            }
        }

        /// <summary>
        /// Offered only for SliderForm, through the ControlType filter.
        /// </summary>
        [SettingInfo(DisplayName = "Show Value", Category = "\tStatus",
            Description = "Show slider value", FilterPropertyName = "ControlType",
            FilterPropertyValue = DoubleControlType.SliderForm, TemplateSettable = true)]
        public bool ShowValue
        {
            get => showValue;
            set
            {
                showValue = value;
                this.OnPropertyChanged("ShowValue");
            }
        }

        /// <summary>
        /// Gets or sets the number of decimal places.
        /// </summary>
        [SettingInfo(DisplayName = "Decimal Places", Category = "\tStatus", Description = "Number of decimal places.", TemplateSettable = true)]
        public int DecimalPlaces
        {
            get => decimalPlaces;
            // No range check is made; a negative count is stored as given.
            set
            {
                decimalPlaces = value;
                this.OnPropertyChanged("DecimalPlaces");
            }
        }
        /// <summary>
        /// Gets or sets the slider setter type (linear or round).
        /// </summary>
        [SettingInfo(DisplayName = "Slider Type", Category = "\tStatus",
           Description = "Select whether the slider form is linear or round.", FilterPropertyName = "ShowSliderSetterType",
           FilterPropertyValue = true, TemplateSettable = true)]
        public SliderSetterType SliderSetterType
        {
            get => _sliderSetterType;
            set
            {
                // The equality guard means the status bar colour is adjusted only on a real type
                // change, not on every assignment.
                if (_sliderSetterType == value)
                    return;
                _sliderSetterType = value;
                OnPropertyChanged(nameof(ShowLinearSliderSettings));
                OnPropertyChanged(nameof(ShowRoundSliderSetting));
                OnPropertyChanged(nameof(ShowBarType));
                OnPropertyChanged(nameof(SliderSetterType));
                // The colour is adjusted after the notifications, so listeners see the new slider
                // type before the colour change follows.
                UpdateStatusBarBackColor();
            }
        }

        // Private fields
        private SliderSetterType _sliderSetterType;


        /// <summary>
        /// Gets or sets the value that determines whether controlled object is settable; does the control display
        /// UpDownSetter form.
        /// </summary>
        [SettingInfo(DisplayName = "Control Type", Category = "Operation",
           Description = "Control's display type. UpDownSetter displays a form which allows the user to change the controlled property's value. Label is a read only control - only displays the controlled property's value. WindArrow is used when the controlled property's value represents a measurement of wind direction. In this case the control displays an arrow.",
           TemplateSettable = true)]
        public DoubleControlType ControlType
        {
            get => controlType;
            set
            {
                // Every derived visibility flag depends on ControlType, so each is notified here;
                // a new derived property that reads ControlType must be added to this list.
                controlType = value;
                this.OnPropertyChanged("IsSliderForm");
                this.OnPropertyChanged("ShowStatusBarSettings");
                this.OnPropertyChanged("ShowRoundSliderSetting");
                this.OnPropertyChanged("ShowBarType");
                this.OnPropertyChanged("ShowBarSetting");
                this.OnPropertyChanged("ShowLinearSliderSettings");
                this.OnPropertyChanged("ButtonSettable");
                this.OnPropertyChanged("SettableMinMax");
                this.OnPropertyChanged("ShowSliderSetterType");
                this.OnPropertyChanged("ControlType");
            }
        }
        /// <summary>
        /// Gets or sets the delta value for UpDown setter.
        /// </summary>
        [SettingInfo(DisplayName = "Delta Value", Category = "Operation",
           Description = "Step for UpDownSetter's value selection. Values that can be selected on the UpDownSetter's form are in range from MinValue to MaxValue in DeltaValue intervals.",
           FilterPropertyName = "ControlType", FilterPropertyValue = DoubleControlType.UpDownSetter, TemplateSettable = true)]
        public double DeltaValue
        {
            get => deltaValue;
            // No check for zero or negative steps is made here.
            set
            {
                deltaValue = value;
                this.OnPropertyChanged("DeltaValue");
            }
        }
        /// <summary>
        /// Gets or sets the max value for the UpDown setter.
        /// </summary>
        [SettingInfo(DisplayName = "Max Value", Category = "Operation", Description = "Maximum value for UpDownSetter's value selection.",
           FilterPropertyName = "SettableMinMax", FilterPropertyValue = true, TemplateSettable = true)]
        public double MaxValue
        {
            get => maxValue;
            set
            {
                maxValue = value;
                this.OnPropertyChanged("MaxValue");
            }
        }
        /// <summary>
        /// Gets or sets the min value for the UpDown setter.
        /// </summary>
        [SettingInfo(DisplayName = "Min Value", Category = "Operation", Description = "Minimum value for UpDownSetter's value selection.",
          FilterPropertyName = "SettableMinMax", FilterPropertyValue = true, TemplateSettable = true)]
        public double MinValue
        {
            get => minValue;
            set
            {
                minValue = value;
                this.OnPropertyChanged("MinValue");
            }
        }
        /// <summary>
        /// Gets or sets the arrow color when the control is displayed as an AngleArrow.
        /// </summary>
        [SettingInfo(DisplayName = "Arrow Color", Category = "Operation", Description = "AngleArrow's color.",
          FilterPropertyName = "ControlType", FilterPropertyValue = DoubleControlType.AngleArrow, TemplateSettable = true)]
        public Color ArrowColor
        {
            get => arrowColor;
            set
            {
                arrowColor = value;
                this.OnPropertyChanged("ArrowColor");
            }
        }
        /// <summary>
        /// Gets or sets the arrow offset.
        /// </summary>
        [SettingInfo(DisplayName = "Arrow Offset", Category = "Operation",
          Description = "AngleArrow's offset (in pixels) from the control border.", FilterPropertyName = "ControlType",
          FilterPropertyValue = DoubleControlType.AngleArrow, TemplateSettable = true)]
        public float ArrowOffset
        {
            get => arrowOffset;
            set
            {
                arrowOffset = value;
                this.OnPropertyChanged("ArrowOffset");
            }
        }
        /// <summary>
        /// Gets or sets the arrow end width.
        /// </summary>
        [SettingInfo(DisplayName = "End Arrow Width", Category = "Operation",
          Description = "AngleArrow tail's width (in pixels).", FilterPropertyName = "ControlType",
          FilterPropertyValue = DoubleControlType.AngleArrow, TemplateSettable = true)]
        public float EndArrowWidth
        {
            get => endArrowWidth;
            set
            {
                endArrowWidth = value;
                this.OnPropertyChanged("EndArrowWidth");
            }
        }
        /// <summary>
        /// Gets or sets a bool value that determines whether the arrow points in the direction of wind or agains the wind.
        /// </summary>
        [SettingInfo(DisplayName = "Inverse Arrow", Category = "Operation", Description = "AngleArrow's direction. If this value is false " +
          "the arrow points in the direction of controlled property's value (with the wind). If this " +
           "value is true the arrow points in the direction of 360-controlled property's value (towards the wind).", FilterPropertyName = "ControlType",
          FilterPropertyValue = DoubleControlType.AngleArrow, TemplateSettable = true)]
        public bool InverseArrow
        {
            get => inverseArrow;
            set
            {
                inverseArrow = value;
                this.OnPropertyChanged("InverseArrow");
            }
        }

        /// <summary>
        /// Gets or sets min value for the sliders status bar.
        /// </summary>
        [SettingInfo(DisplayName = "Status Bar Min", Category = "\tStatus", Description = "Maximum status bar value.",
          FilterPropertyName = "ShowStatusBarSettings", FilterPropertyValue = true, TemplateSettable = true, Hidden = true)]
        public double StatusBarMin
        {
            get => statusBarMin;
            set
            {
                statusBarMin = value;
                this.OnPropertyChanged("StatusBarMin");
            }
        }

        /// <summary>
        /// Gets or sets max value for the sliders status bar.
        /// </summary>
        [SettingInfo(DisplayName = "Status Bar Max", Category = "\tStatus", Description = "Minimum status bar value.",
          FilterPropertyName = "ShowStatusBarSettings", FilterPropertyValue = true, TemplateSettable = true, Hidden = true)]
        public double StatusBarMax
        {
            get => statusBarMax;
            set
            {
                statusBarMax = value;
                this.OnPropertyChanged("StatusBarMax");
            }
        }



        #endregion

        #region IThemeControl Members

        /// <summary>
        /// Sets the template for the control.
        /// </summary>
        /// <param name="ctl"></param>
        /// <param name="image"></param>
        public override void SetTemplate(IThemeControl ctl, bool image)
        {
            base.SetTemplate(ctl, image);
            // The cast assumes the template is a Double; any other IThemeControl throws
            // InvalidCastException after the base template has already been applied.
            Double template = (Double)ctl;
            // ControlType is copied first so its dependent visibility flags are current before the
            // filtered properties below are copied.
            this.ControlType = template.ControlType;
            this.Unit = template.Unit;
            this.DecimalPlaces = template.DecimalPlaces;
            this.DeltaValue = template.DeltaValue;
            this.MaxValue = template.MaxValue;
            this.MinValue = template.MinValue;
            this.ArrowColor = template.ArrowColor;
            this.ArrowOffset = template.ArrowOffset;
            this.EndArrowWidth = template.EndArrowWidth;
            this.InverseArrow = template.InverseArrow;
            this.StatusBarMin = template.StatusBarMin;
            this.StatusBarMax = template.StatusBarMax;
            this.ShowValue = template.ShowValue;
            // SliderSetterType is copied last, so its status bar colour adjustment sees the values
            // already copied above.
            this.SliderSetterType = template.SliderSetterType;

        }
        #endregion

        /// <summary>
        /// Swaps the status bar back colour between Color.Empty and the round default only when the
        /// current colour is one of those defaults, so a colour the user chose is never
        /// overwritten.
        /// </summary>
        private void UpdateStatusBarBackColor()
        {
            if (_sliderSetterType == SliderSetterType.Round)
            {
                // Switching to Round — set grad color only if not customized
                if (StatusBarBackColor == Color.Empty)
                    StatusBarBackColor = DefaultRoundStatusBackColor;
            }
            else if (_sliderSetterType == SliderSetterType.Linear)
            {
                // Switching to Linear — reset grad color if it was using the round default
                if (StatusBarBackColor == DefaultRoundStatusBackColor)
                    StatusBarBackColor = Color.Empty;
            }
        }
    }
}
