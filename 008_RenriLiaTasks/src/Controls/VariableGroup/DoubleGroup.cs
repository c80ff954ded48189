/*
 * Defines a serializable numeric (double) variable-group control that holds its display and input
 * settings. Each public setter stores its backing field and raises a property-change notification.
 * Setters whose value feeds a hidden flag also notify that flag, so settings filtered on
 * ControlType, SliderSetterType or the derived flags show or hide at once. OnCreate fills defaults
 * for a new instance; OnInit tells the attached CMObject which values to read. SetTemplate first
 * lets the base class copy from a theme control, then overwrites the numeric settings from a
 * TelvaZo.Controls.Double template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelvaZo.Controls;
using TelvaZo.Nodes;
using BOSCommon.Object.Attributes;
using TelvaZo.Common;
using BOSCommon.Node.Interfaces;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Interfaces;
using TelvaZo.Common.Enums;
using BOSCommon.Drawing;
using System.Runtime.Serialization;
using BOSCommon.References;
using BOSCommon.Node;

namespace RenriLia.Tasks.Controls.VariableGroup
{
    /// <summary>
    /// The deserialization constructor below only forwards SerializationInfo and StreamingContext
    /// to the base class and restores nothing itself.
    /// </summary>
    [Serializable]
    [ControlInfo( DisplayName = "DoubleGroup", Icon = "Scene.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo" )]
	public class DoubleGroup : ButtonObjectWithNumStatus, IVariableGroup, IValueDataDouble, IValueDataControl
	{
        #region Members

        /// <summary>
        /// Together with allowSettings this feeds the derived ButtonSettable flag, so both setters
        /// must notify it.
        /// </summary>
        private bool allowRun;
        private bool allowSettings;
        private bool allowRename;
        /// <summary>
        /// Only stored and notified in this class; it is hidden from the settings list.
        /// </summary>
        private bool hasTemplate;

        private string unit;
        private bool showValue;
        private int decimalPlaces;
        /// <summary>
        /// Drives most of the hidden flags below, which is why its setter raises eight extra
        /// notifications.
        /// </summary>
        private DoubleControlType controlType;
        /// <summary>
        /// Combined with controlType to choose between the linear and round slider settings.
        /// </summary>
        private SliderSetterType sliderSetterType;
        /// <summary>
        /// The step, maximum and minimum are stored independently; nothing in this class checks
        /// that the step is positive or that the minimum is below the maximum.
        /// </summary>
        private double deltaValue;
        private double maxValue;
        private double minValue;
        /// <summary>
        /// These four arrow settings are shown only when ControlType is WindArrow, through the
        /// FilterPropertyName on each property.
        /// </summary>
        private Color arrowColor;
        private float arrowOffset;
        private float endArrowWidth;
        private bool inverseArrow;
        /// <summary>
        /// A separate range from MinValue and MaxValue, shown only while ShowStatusBarSettings is
        /// true.
        /// </summary>
        private double statusBarMin;
        private double statusBarMax;
        #endregion

        #region Ctors

        /// <summary>
        /// Default ctor
        /// </summary>
        public DoubleGroup() {}

        /// <summary>
        /// Deserialization ctor
        /// </summary>
        public DoubleGroup(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>
        /// <see cref="RuntimeObject.OnCreate"/>
        /// </summary>
        protected override void OnCreate()
        {
            // The base runs first, and every default below goes through its public setter, so each
            // one also raises its change notifications.
            base.OnCreate();
            // With Label every hidden flag that tests ControlType evaluates false, so the slider,
            // bar and min/max settings start hidden.
            this.ControlType = DoubleControlType.Label;
            this.Image = new ImageReference("Double.svg");
            this.Unit = "";
            // Together these defaults give a 0 to 100 range in steps of 1, shown with one decimal
            // place.
            this.DecimalPlaces = 1;
            this.DeltaValue = 1;
            this.MaxValue = 100;
            this.MinValue = 0;
            this.ArrowColor = Color.White;
            this.ArrowOffset = 0;
            this.EndArrowWidth = 50;
            this.InverseArrow = false;
            this.StatusBarMin = 0;
            this.StatusBarMax = 100;
            // With AllowRun and AllowSettings both true, ButtonSettable starts out true.
            this.AllowSettings = true;
            this.AllowRun = true;
            this.AllowRename = true;
            // LinearSlider makes ShowBarType true as soon as ControlType becomes BarLabel or
            // SliderSetter.
            this.SliderSetterType = SliderSetterType.LinearSlider;
            this.ShowValue = false;
        }

        #endregion

        #region Hidden properties

        /// <summary>
        /// <see cref="ButtonObjectWithNumStatus.ButtonSettable"/>
        /// </summary>
        [SettingInfo( Hidden = true, ClientOnly = true )]
        public override bool ButtonSettable
        {
            // True when either permission is set: AllowRun false and AllowSettings true gives
            // true; only both false gives false.
            get { return AllowRun || AllowSettings; }
        }

        /// <summary>
        /// <see cref="ButtonObjectWithNumStatus.IsSliderForm"/>
        /// </summary>
        [SettingInfo( Hidden = true, ClientOnly = true )]
        public override bool IsSliderForm
        {
            // Only SliderSetter counts as slider form; BarLabel shows the status bar settings but
            // is not a slider form.
            get { return ControlType == DoubleControlType.SliderSetter; }
        }

        /// <summary>
        /// <see cref="ButtonObjectWithNumStatus.ShowStatusBarSettings"/>
        /// </summary>
        [SettingInfo( Hidden = true, ClientOnly = true )]
        public override bool ShowStatusBarSettings
        {
            // ShowRoundSliderSetting and ShowBarType are built on this, so they are false whenever
            // this is false.
            get { return ControlType == DoubleControlType.BarLabel || ControlType == DoubleControlType.SliderSetter; }
        }

        /// <summary>
        /// <see cref="ButtonObjectWithNumStatus.ShowBarSetting"/>
        /// </summary>
        [SettingInfo( Hidden = true, ClientOnly = true )]
        public override bool ShowBarSetting
        {
            get { return ControlType == DoubleControlType.BarLabel; }
        }

        /// <summary>
        /// Show LinearSliderSettings.
        /// </summary>
        [SettingInfo( Hidden = true, ClientOnly = true )]
        public override bool ShowLinearSliderSettings
        {
            // Traced: SliderSetter with RoundSlider gives false, while BarLabel with LinearSlider
            // gives true.
            get { return ( ControlType == DoubleControlType.BarLabel || ControlType == DoubleControlType.SliderSetter ) &&
                    SliderSetterType != SliderSetterType.RoundSlider;
            }
        }

        /// <summary>
        /// SettableMinMax: show Min and Max value settings.
        /// </summary>
        [SettingInfo( Hidden = true )]
        public bool SettableMinMax
        {
            // UpDownSetter, BarLabel, SliderSetter and KeypadSetter are the only types that make
            // MaxValue and MinValue visible; Label and WindArrow hide them.
            get { return ControlType == DoubleControlType.UpDownSetter || ControlType == DoubleControlType.BarLabel || ControlType == DoubleControlType.SliderSetter || ControlType == DoubleControlType.KeypadSetter; }
        }

        /// <summary>
        /// Show ShowRoundSliderSetting.
        /// </summary>
        [SettingInfo( Hidden = true )]
        public override bool ShowRoundSliderSetting
        {
            // Needs both a bar or slider control type and RoundSlider; for example, SliderSetter
            // with LinearSlider gives false here and true for ShowBarType.
            get { return ShowStatusBarSettings && SliderSetterType == SliderSetterType.RoundSlider; }
        }

        /// <summary>
        /// Show ShowBarType.
        /// </summary>
        [SettingInfo( Hidden = true )]
        public override bool ShowBarType
        {
            get { return ShowStatusBarSettings && SliderSetterType == SliderSetterType.LinearSlider; }
        }

        /// <summary>
        /// Show ShowSliderSetterType.
        /// </summary>
        [SettingInfo( Hidden = true )]
        public bool ShowSliderSetterType
        {
            // Uses the same test as ShowStatusBarSettings; the Slider Type setting is filtered on
            // this flag.
            get { return ControlType == DoubleControlType.BarLabel || ControlType == DoubleControlType.SliderSetter; }
        }

        /// <summary>
		/// Returns the Task Type.
		/// </summary>
        [SettingInfo( Hidden = true )]
		public string GroupType
		{
			// A constant that identifies this group kind; it does not depend on any setting.
			get { return "Double"; }
        }
        #endregion

        #region Global settings

		/// <summary>
		/// Allow Run.
		/// </summary>
        [SettingInfo( DisplayName = "Allow Run", Category = "Properties", Description = "Allow running of the Boolean Group by clicking on the button." )]
		public bool AllowRun
		{
			get { return this.allowRun; }
			set
			{
				this.allowRun = value;
				// ButtonSettable is derived from this value, so listeners must re-read it when
				// this value changes.
				OnPropertyChanged( "ButtonSettable" );
				OnPropertyChanged( "AllowRun" );
			}
		}

		/// <summary>
		/// Allow Settings.
		/// </summary>
        [SettingInfo( DisplayName = "Allow Settings", Category = "Properties", Description = "Allow setting Boolean Group properties from client." )]
		public bool AllowSettings
		{
			get { return this.allowSettings; }
			set
			{
				this.allowSettings = value;
				// Same reason as in AllowRun: ButtonSettable reads this field.
				OnPropertyChanged( "ButtonSettable" );
				OnPropertyChanged( "AllowSettings" );
			}
		}

		/// <summary>
		/// Allow Rename.
		/// </summary>
        [SettingInfo( DisplayName = "Allow Rename", Category = "Properties", Description = "Allow Boolean Group rename and icon change." )]
		public bool AllowRename
		{
			get { return this.allowRename; }
			set
			{
				this.allowRename = value;
				OnPropertyChanged( "AllowRename" );
			}
        }

        /// <summary>
        /// HasTemplate.
        /// </summary>
        [SettingInfo( Hidden = true )]
        public bool HasTemplate
        {
            get { return this.hasTemplate; }
            set
            {
                // Stored as given; no other member of this class reads it.
                this.hasTemplate = value;
                OnPropertyChanged( "HasTemplate" );
            }
        }
        #endregion

        #region Task settings

        /// <summary>
        /// UI control type name.
        /// </summary>
        [SettingInfo( Hidden = true, ClientOnly = true )]
        public override string UIControlType { get { return "RenriLia.Tasks.Controls.VariableGroupControl"; } }

        /// <summary>
        /// <see cref="RuntimeObject.OnInit"/>
        /// </summary>
        protected override void OnInit()
        {
            // The base initialisation runs first, and the guard skips the read-value setup when no
            // CMObject is attached.
            base.OnInit();

            // define value property names for IThemeControl
            if (CMObject != null)
                CMObject.ReadValues = new List<string>() { "Value", "Unit", "Name", "Icon" };
        }
        #endregion

        #region PLC objects

        /// <summary>
		/// Unit.
		/// </summary>
        [SettingInfo( DisplayName = "Unit", Category = "\tStatus", Description = "Value unit text.", Translate = true, TemplateSettable = true )]
		public string Unit
		{
			get { return this.unit; }
			set
			{
				// A null or empty unit is stored as given; OnCreate sets an empty string.
				this.unit = value;
				OnPropertyChanged( "Unit" );
			}
		}

		/// <summary>
		/// Show value in the Status Bar.
		/// </summary>
        [SettingInfo( DisplayName = "Show Value", Category = "\tStatus", Description = "Show slider value", FilterPropertyName = "ControlType", FilterPropertyValue = DoubleControlType.SliderSetter, TemplateSettable = true )]
		public bool ShowValue
		{
			get { return this.showValue; }
			set
			{
				// Shown in the settings only when ControlType is SliderSetter.
				this.showValue = value;
				OnPropertyChanged( "ShowValue" );
			}
		}

		/// <summary>
		/// Number of decimal places.
		/// </summary>
        [SettingInfo( DisplayName = "Decimal Places", Category = "\tStatus", Description = "Number of decimal places.", TemplateSettable = true )]
		public int DecimalPlaces
		{
			get { return this.decimalPlaces; }
			set
			{
				// The setter stores the value as given; no clamping happens here.
				this.decimalPlaces = value;
				OnPropertyChanged( "DecimalPlaces" );
			}
		}

		/// <summary>
		/// Control's Type.
		/// </summary>
        [SettingInfo( DisplayName = "Control Type", Category = "Operation", Description = "Control's display type. UpDownSetter and KeypadSetter display forms which allow the user to change the controlled property's value. Label is a read only control - only displays the controlled property's value. WindArrow is used when the controlled property's value represents a measurement of wind direction. In this case the control displays an arrow.", TemplateSettable = true )]
        public DoubleControlType ControlType
		{
			get { return this.controlType; }
			set
			{
				// The field is stored before any notification, so listeners that re-read a flag
				// see the new control type. Any new flag that reads ControlType has to be notified
				// here, or its filtered settings will not refresh.
				this.controlType = value;
				OnPropertyChanged( "IsSliderForm" );
				OnPropertyChanged( "ShowStatusBarSettings" );
				// ShowRoundSliderSetting and ShowBarType read ControlType only through
				// ShowStatusBarSettings, yet they still change with it and so are notified.
				OnPropertyChanged( "ShowRoundSliderSetting" );
				OnPropertyChanged( "ShowBarType" );
				OnPropertyChanged( "ShowBarSetting" );
				OnPropertyChanged( "ShowLinearSliderSettings" );
				OnPropertyChanged( "SettableMinMax" );
				OnPropertyChanged( "ShowSliderSetterType" );
				OnPropertyChanged( "ControlType" );
			}
        }

        /// <summary>
        /// SliderSetterType.
        /// </summary>
        [SettingInfo( DisplayName = "Slider Type", Category = "\tStatus", Description = "Select whether the slider form is linear or round.", FilterPropertyName = "ShowSliderSetterType", FilterPropertyValue = true, TemplateSettable = true )]
        public SliderSetterType SliderSetterType
        {
            get { return this.sliderSetterType; }
            set
            {
                // Only the three flags that test SliderSetterType are notified.
                // ShowSliderSetterType and ShowStatusBarSettings depend on ControlType alone.
                this.sliderSetterType = value;
                OnPropertyChanged( "ShowLinearSliderSettings" );
                OnPropertyChanged( "ShowRoundSliderSetting" );
                OnPropertyChanged( "ShowBarType" );
                OnPropertyChanged( "SliderSetterType" );
            }
        }

		/// <summary>
		/// Delta value for UpDownSetter's value selection.
		/// </summary>
        [SettingInfo( DisplayName = "Delta Value", Category = "Operation", Description = "Step for UpDownSetter's value selection. Values that can be selected on the UpDownSetter's form are in range from MinValue to MaxValue in DeltaValue intervals.", FilterPropertyName = "ControlType", FilterPropertyValue = DoubleControlType.UpDownSetter, TemplateSettable = true )]
		public double DeltaValue
		{
			get { return this.deltaValue; }
			set
			{
				// Shown only for the UpDownSetter control type.
				this.deltaValue = value;
				OnPropertyChanged( "DeltaValue" );
			}
		}

		/// <summary>
		/// Maximum value for UpDownSetter's value selection.
		/// </summary>
        [SettingInfo( DisplayName = "Max Value", Category = "Operation", Description = "Maximum value for UpDownSetter's value selection.", FilterPropertyName = "SettableMinMax", FilterPropertyValue = true, TemplateSettable = true )]
		public double MaxValue
		{
			get { return this.maxValue; }
			set
			{
				// Visible whenever SettableMinMax is true, which covers four control types and not
				// only UpDownSetter.
				this.maxValue = value;
				OnPropertyChanged( "MaxValue" );
			}
		}

		/// <summary>
		/// Minimum value for UpDownSetter's value selection.
		/// </summary>
        [SettingInfo( DisplayName = "Min Value", Category = "Operation", Description = "Minimum value for UpDownSetter's value selection.", FilterPropertyName = "SettableMinMax", FilterPropertyValue = true, TemplateSettable = true )]
		public double MinValue
		{
			get { return this.minValue; }
			set
			{
				// Set independently of MaxValue, so a template or user can leave MinValue above
				// MaxValue.
				this.minValue = value;
				OnPropertyChanged( "MinValue" );
			}
		}

		/// <summary>
		/// AngleArrow's color.
		/// </summary>
        [SettingInfo( DisplayName = "Arrow Color", Category = "Operation", Description = "AngleArrow's color.", FilterPropertyName = "ControlType", FilterPropertyValue = DoubleControlType.WindArrow, TemplateSettable = true )]
		public Color ArrowColor
		{
			get { return arrowColor; }
			set
			{
				// Like the other arrow settings, this one is shown only while ControlType is
				// WindArrow.
				arrowColor = value;
				OnPropertyChanged( "ArrowColor" );
			}
		}

		/// <summary>
		/// AngleArrow's offset from the control border (in pixels).
		/// </summary>
        [SettingInfo( DisplayName = "Arrow Offset", Category = "Operation", Description = "AngleArrow's offset (in pixels) from the control border.", FilterPropertyName = "ControlType", FilterPropertyValue = DoubleControlType.WindArrow, TemplateSettable = true )]
		public float ArrowOffset
		{
			get { return arrowOffset; }
			set
			{
				arrowOffset = value;
				OnPropertyChanged( "ArrowOffset" );
			}
		}

		/// <summary>
		/// AngleArrow tail's width (in pixels).
		/// </summary>
        [SettingInfo( DisplayName = "End Arrow Width", Category = "Operation", Description = "AngleArrow tail's width (in pixels).", FilterPropertyName = "ControlType", FilterPropertyValue = DoubleControlType.WindArrow, TemplateSettable = true )]
		public float EndArrowWidth
		{
			get { return endArrowWidth; }
			set
			{
				endArrowWidth = value;
				OnPropertyChanged( "EndArrowWidth" );
			}
		}

		/// <summary>
		/// AngleArrow's direction. If this value is false the arrow points in the direction of controlled property's value (with the wind). If this value is true the arrow points in the direction of 360-controlled property's value (towards the wind).
		/// </summary>
        [SettingInfo( DisplayName = "Inverse Arrow", Category = "Operation", Description = "AngleArrow's direction. If this value is false the arrow points in the direction of controlled property's value (with the wind). If this value is true the arrow points in the direction of 360-controlled property's value (towards the wind).", FilterPropertyName = "ControlType", FilterPropertyValue = DoubleControlType.WindArrow, TemplateSettable = true )]
		public bool InverseArrow
		{
			get { return inverseArrow; }
			set
			{
				// Following its own description, true turns a value of 90 into an arrow at 360 -
				// 90 = 270.
				inverseArrow = value;
				OnPropertyChanged( "InverseArrow" );
			}
		}

		/// <summary>
		/// Minimum status bar value.
		/// </summary>
        [SettingInfo( DisplayName = "Status Bar Min", Category = "\tStatus", Description = "Maximum status bar value.", FilterPropertyName = "ShowStatusBarSettings", FilterPropertyValue = true, TemplateSettable = true )]
		public double StatusBarMin
		{
			get { return this.statusBarMin; }
			set
			{
				// Both status bar bounds share the ShowStatusBarSettings filter, so they appear
				// and hide together.
				this.statusBarMin = value;
				OnPropertyChanged( "StatusBarMin" );
			}
		}

		/// <summary>
		/// Maximum status bar value.
		/// </summary>
        [SettingInfo( DisplayName = "Status Bar Max", Category = "\tStatus", Description = "Minimum status bar value.", FilterPropertyName = "ShowStatusBarSettings", FilterPropertyValue = true, TemplateSettable = true )]
		public double StatusBarMax
		{
			get { return this.statusBarMax; }
			set
			{
				this.statusBarMax = value;
				OnPropertyChanged( "StatusBarMax" );
			}
        }
        #endregion

        #region IVariableGroup implementation

        /// <summary>
        /// <see cref="IVariableGroup.SetTemplate(IThemeControl, bool)"/>
        /// </summary>
        public override void SetTemplate(IThemeControl ctl, bool image)
        {
            // Runs before the cast so that the base copy happens first, even though the cast below
            // may then throw.
            base.SetTemplate(ctl, image);
            // The cast throws InvalidCastException when the template is not a
            // TelvaZo.Controls.Double, so only numeric control templates may be passed here. It
            // runs after base.SetTemplate so these numeric settings overwrite anything the base
            // copy set for the same properties.
            TelvaZo.Controls.Double dbl = (TelvaZo.Controls.Double)ctl;
            // ControlType is copied first, so its flag notifications fire before the range, arrow
            // and slider values arrive.
            ControlType = dbl.ControlType;
            Unit = dbl.Unit;
            DecimalPlaces = dbl.DecimalPlaces;
            DeltaValue = dbl.DeltaValue;
            MaxValue = dbl.MaxValue;
            MinValue = dbl.MinValue;
            ArrowColor = dbl.ArrowColor;
            ArrowOffset = dbl.ArrowOffset;
            EndArrowWidth = dbl.EndArrowWidth;
            InverseArrow = dbl.InverseArrow;
            StatusBarMin = dbl.StatusBarMin;
            StatusBarMax = dbl.StatusBarMax;
            // An inherited property, copied here so that the template's live-update choice while
            // sliding carries over.
            UpdateValuesWhileSliding = dbl.UpdateValuesWhileSliding;
            ShowValue = dbl.ShowValue;
            // Copied last; its setter then re-notifies the slider flags against the control type
            // already copied above.
            SliderSetterType = dbl.SliderSetterType;
        }
        #endregion
	}
}
