using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using BOSCommon.Drawing;
using BOSCommon.Helpers;
using BOSCommon.Object.Attributes;
using BOSCommon.Interfaces;
using BOSCommon.References;
using TelvaZo.Common;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Node.Common;


namespace TelvaZo.Controls
{
    /// <summary>
    /// Control for displaying time and date.
    /// </summary>
    [Serializable, ControlInfo(DisplayName = "Date Time (digital)", Info = "Control for displaying current date and time.", 
        Icon = "ThemeClock.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")] 
    public class DateTimeDigital : NodeControlBase, IThemeControlOther
    {
        // Private fields
        private int padding;
        private Color backColor;
        private Color timeColor;
        private Color dateColor;
        private double clockToDateRatio;
        private bool displayClock;
        private bool displayDate;
        private bool colonAnimation;

        /// <summary>
        /// Initializes a new instance of the DateTimeDigital class.
        /// </summary>
        public DateTimeDigital() : base() { }

        /// <summary>
        /// Initializes a new instance of the DateTimeDigital class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        public DateTimeDigital(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        #region Protected Methods

        /// <summary>
        /// Called when the control is created in the host's control set.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            // Defaults are applied through the properties so each one raises its change
            // notification; Color.Empty leaves the back colour unset.
            BackColor = Color.Empty;
            TimeColor = BOSColors.TextSelected;
            DateColor = BOSColors.TextDark;
            // Both flags start true, so the ratio reset inside their setters never runs here and
            // ClockToDateRatio below sets 0.75 through the clamped setter.
            DisplayClock = true;
            DisplayDate = true;
            Padding = 10;
            ClockToDateRatio = 0.75;
            ColonAnimation = false;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the UI control type name.
        /// </summary>
        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType => "TelvaZo.Controls.DateTimeDigitalControl";
        /// <summary>
        /// Gets or sets the control padding.
        /// </summary>
        [SettingInfo(DisplayName = "Padding", Category = "Visual Appearance", Description = "Control padding.")]
        public int Padding
        {
            get => padding;
            set
            {
                padding = value;
                OnPropertyChanged("Padding");
            }
        }
        /// <summary>
        /// Gets or sets the control back color.
        /// </summary>
        [SettingInfo(DisplayName = "Back Color", Category = "Visual Appearance",
            Description = "Control's background color.")]
        public Color BackColor
        {
            get => backColor;
            set
            {
                backColor = value;
                OnPropertyChanged("BackColor");
            }
        }
        /// <summary>
        /// Gets or sets the time color.
        /// </summary>
        [SettingInfo(DisplayName = "Time Color", Category = "Visual Appearance",
            Description = "Control's time color.")]
        public Color TimeColor
        {
            get => timeColor;
            set
            {
                timeColor = value;
                OnPropertyChanged("TimeColor");
            }
        }
        /// <summary>
        /// Gets or sets the date color.
        /// </summary>
        [SettingInfo(DisplayName = "Date Color", Category = "Visual Appearance",
            Description = "Control's date color.")]
        public Color DateColor
        {
            get => dateColor;
            set
            {
                dateColor = value;
                OnPropertyChanged("DateColor");
            }
        }

        /// <summary>
        /// Read-only flag used as the filter for ClockToDateRatio, so the ratio setting is offered
        /// only while both clock and date are shown.
        /// </summary>
        [SettingInfo(Hidden = true)]
        public bool DisplayClockDateRatio => DisplayClock && DisplayDate;

        /// <summary>
        /// Gets or sets ratio between clock and date.
        /// </summary>
        [SettingInfo(DisplayName = "Clock/date ratio", Category = "Visual Appearance",
            Description = "Ratio between clock and date, from 0.1 to 0.9.",
            FilterPropertyName = "DisplayClockDateRatio", FilterPropertyValue = true)]
        public double ClockToDateRatio
        {
            get => clockToDateRatio;
            set
            {
                // The ratio is clamped to 0.1..0.9, so a value of 1.5 is stored as 0.9 and -2 as
                // 0.1; the 0 and 1 set by the display flags never pass through here.
                if (value > 0.9)
                    value = 0.9;
                if (value < 0.1)
                    value = 0.1;
                clockToDateRatio = value;
                OnPropertyChanged("ClockToDateRatio");
            }
        }
        /// <summary>
        /// Gets or sets the value that determines whether clock should be displayed.
        /// </summary>
        [SettingInfo(DisplayName = "Display Clock", Category = "Visual Appearance",
            Description = "Controls if clock should be displayed.")]
        public bool DisplayClock
        {
            get => displayClock;
            set
            {
                // The early return on an unchanged value is what ends the mutual
                // DisplayClock/DisplayDate calls; without it the two setters would keep calling
                // each other.
                if (displayClock == value)
                    return;

                displayClock = value;
                // DisplayClockDateRatio is computed, so its change is raised explicitly whenever
                // either flag it depends on changes.
                OnPropertyChanged("DisplayClockDateRatio");
                OnPropertyChanged("DisplayClock");
                if (!value)
                {
                    // Hiding the clock writes the field directly to 0, below the 0.1 floor the
                    // ClockToDateRatio setter enforces, so the stored value itself marks "clock
                    // off"; going through the property would clamp it to 0.1 and lose that marker.
                    clockToDateRatio = 0; //Lower than minimum!
                    // At least one of clock and date always stays shown: turning the clock off
                    // forces the date on. The equality guard in each setter stops this from
                    // recursing back and forth.
                    DisplayDate = true;
                }
                else if (displayDate)
                    clockToDateRatio = 0.75;


            }
        }
        /// <summary>
        /// Gets or sets the value that determines whether date should be displayed.
        /// </summary>
        [SettingInfo(DisplayName = "Display Date", Category = "Visual Appearance",
            Description = "Controls if date should be displayed.")]
        public bool DisplayDate
        {
            get => displayDate;
            set
            {
                if (displayDate == value)
                    return;

                displayDate = value;
                OnPropertyChanged("DisplayClockDateRatio");
                OnPropertyChanged("DisplayDate");
                if (!value)
                {
                    // Hiding the date writes the field directly to 1, above the 0.9 ceiling the
                    // property enforces, so a ratio of 1 marks "date off" and cannot be produced
                    // through the setter.
                    clockToDateRatio = 1; //Higher than maximum!
                    // Mirrors DisplayClock: turning the date off forces the clock on, so the two
                    // flags can never both be false.
                    DisplayClock = true;
                }
                else if (displayClock)
                    clockToDateRatio = 0.75;
            }
        }


        /// <summary>
        /// Gets or sets a value that determines whether clock should show colon animation.
        /// </summary>
        [SettingInfo(DisplayName = "Live Animation", Category = "Visual Appearance",
            Description = "Makes colon character animated (fading in and out).")]
        public bool ColonAnimation
        {
            get => colonAnimation;
            set
            {
                colonAnimation = value;
                OnPropertyChanged("ColonAnimation");
            }
        }
        protected override void OnInit()
        {
            // Supplies a default object name only when none is set, keeping any name already
            // present before the base initialisation runs.
            if (string.IsNullOrEmpty(CMObject.ObjectName))
            {
                CMObject.ObjectName = "General\\Time";
            }


            base.OnInit();
        }
        #endregion

        #region IThemeControl Members


        /// <summary>
        /// Explicit interface implementation forwards to the existing Host property, so both views
        /// read and write the same host.
        /// </summary>
        NodeHost IThemeControl.Host
        {
            get => Host;
            set => Host = value;
        }

        #endregion
    }
}
