/*
 * DateTime is an analog clock control with calendar colors. It holds only visual settings
 * (padding, clock image, hand and calendar colors), each of which raises a change notification.
 * OnCreate fills in defaults, mostly from the BOSColors palette. OnInit binds the control to the
 * "General\\Time" object when no object name is configured, and does this before base
 * initialization so the base sees that name. IThemeControl.Host is implemented explicitly by
 * forwarding to the base Host. The two enums at the end list time and date display choices, each
 * with a Hidden member; nothing in this file reads them.
 */
using System;
using System.ComponentModel;
using Color = BOSCommon.Drawing.Color;
using System.Xml.Serialization;
using BOSCommon;
using BOSCommon.Node.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.Data;
using BOSCommon.Interfaces;
using BOSCommon.Node.Object;
using BOSCommon.Helpers;
using System.Runtime.Serialization;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Object.Attributes;
using TelvaZo.Common;
using TelvaZo.Helpers;

namespace TelvaZo.Controls
{
    [Serializable()]
    [ControlInfo(DisplayName = "Date Time (analog)", Info = "Control for displaying current date and time.", Icon = "ThemeClock.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class DateTime : NodeControlBase, IThemeControlOther
    {

        #region Designer interface

        public DateTime()
        {
        }

        /// <summary>
        /// Deserialization constructor. The base class restores the settings.
        /// </summary>
        public DateTime(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            // Base creation runs first; the defaults below follow it.
            base.OnCreate();
            ImageClock = new BOSCommon.References.ImageReference("Clock.svg");

            // The background starts as Color.Empty rather than a palette color.
            BackColor = Color.Empty;

            // The second hand uses the selected-text palette color. Minute and hour hands share
            // the dark text color.
            SecondColor = BOSColors.TextSelected;
            MinuteColor = BOSColors.TextDark;
            HourColor = BOSColors.TextDark;

            CalendarBackColor = BOSColors.TextBright;
            CalendarDayBackColor = BOSColors.TextDark;
            // Default padding of 10. The setter does no range check, so zero or negative values
            // are stored as given.
            Padding = 10;
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType
        {
            get { return "TelvaZo.Controls.DateTimeControl"; }
        }

        #endregion

        #region Visual Appearance

        /// <summary>
        /// Backing field for Padding. Apart from the OnCreate default, it is 0.
        /// </summary>
        private int PaddingField;
        /// <summary>
        /// Control padding.
        /// </summary>
        [SettingInfo(DisplayName = "Padding", Category = "Visual Appearance", Description = "Control padding.")]
        public int Padding
        {
            get
            {   return PaddingField;
            }
            set
            {   PaddingField = value;
                OnPropertyChanged("Padding");
            }
        }

        /// <summary>
        /// Backing field for ImageClock. It is null until OnCreate or deserialization sets it.
        /// </summary>
        private BOSCommon.References.ImageReference ImageClockField;
        /// <summary>
        /// Clock's background image.
        /// </summary>
        [SettingInfo(DisplayName = "Image Clock", Category = "Visual Appearance", Description = "Clock's background image.")]
        public BOSCommon.References.ImageReference ImageClock
        {
            get
            {   return ImageClockField;
            }
            set
            {   ImageClockField = value;
                OnPropertyChanged("ImageClock");
            }
        }

        private Color BackColorField;
        /// <summary>
        /// Control's background color.
        /// </summary>
        [SettingInfo(DisplayName = "Back Color", Category = "Visual Appearance", Description = "Control's background color.")]
        public Color BackColor
        {
            get
            {   return BackColorField;
            }
            set
            {   BackColorField = value;
                OnPropertyChanged("BackColor");
            }
        }

        private Color SecondColorField;
        /// <summary>
        /// Seconds hand color.
        /// </summary>
        [SettingInfo(DisplayName = "Second Color", Category = "Visual Appearance", Description = "Seconds hand color.")]
        public Color SecondColor
        {
            get
            {   return SecondColorField;
            }
            set
            {   SecondColorField = value;
                OnPropertyChanged("SecondColor");
            }
        }

        private Color MinuteColorField;
        /// <summary>
        /// Minutes hand color.
        /// </summary>
        [SettingInfo(DisplayName = "Minute Color", Category = "Visual Appearance", Description = "Minutes hand color.")]
        public Color MinuteColor
        {
            get
            {   return MinuteColorField;
            }
            set
            {   MinuteColorField = value;
                OnPropertyChanged("MinuteColor");
            }
        }

        private Color HourColorField;
        /// <summary>
        /// Hours hand color.
        /// </summary>
        [SettingInfo(DisplayName = "Hour Color", Category = "Visual Appearance", Description = "Hours hand color.")]
        public Color HourColor
        {
            get
            {   return HourColorField;
            }
            set
            {   HourColorField = value;
                OnPropertyChanged("HourColor");
            }
        }

        private Color CalendarBackColorField;
        /// <summary>
        /// Calendar background color.
        /// </summary>
        [SettingInfo(DisplayName = "Calendar Back Color", Category = "Visual Appearance", Description = "Hours hand color.")]
        public Color CalendarBackColor
        {
            get
            {   return CalendarBackColorField;
            }
            set
            {   CalendarBackColorField = value;
                OnPropertyChanged("CalendarBackColor");
            }
        }

        private Color CalendarDayBackColorField;
        /// <summary>
        /// Calendar day background color.
        /// </summary>
        [SettingInfo(DisplayName = "Calendar Day Back Color", Category = "Visual Appearance", Description = "Hours hand color.")]
        public Color CalendarDayBackColor
        {
            get
            {   return CalendarDayBackColorField;
            }
            set
            {   CalendarDayBackColorField = value;
                OnPropertyChanged("CalendarDayBackColor");
            }
        }

        #endregion
        #region Data Properties

        #endregion
        #region Control Settings

        #endregion
        #region Service Methods

        #region Initialization

        protected override void OnInit()
        {
            // Both a null and an empty object name fall back to the default. A name the user
            // configured is left alone.
            if (string.IsNullOrEmpty(CMObject.ObjectName))
            {
                // The doubled backslash in the literal gives a single backslash in the path.
                CMObject.ObjectName = "General\\Time";
            }
            // Called after the default name is set, so base initialization binds to that object.
            base.OnInit();
        }

        #endregion
        #endregion

        #region IThemeControl Members

        /// <summary>
        /// Explicit implementation, so the interface's Host reads and writes the same base Host. No
        /// separate storage exists.
        /// </summary>
        NodeHost IThemeControl.Host
        {
            get
            {
                return base.Host;
            }

            set
            {
                base.Host = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// Time display choices. Hidden is one of the options alongside the four formats.
    /// </summary>
    public enum TimeFormatEnum
    {
        HHmmss,
        hhmmssTT,
        HHmm,
        hhmmTT,
        Hidden,
    }

    /// <summary>
    /// Date display choices. The three orders are listed before the Hidden option.
    /// </summary>
    public enum DateFormatEnum
    {
        ddMMyyyy,
        MMddyyyy,
        yyyyMMdd,
        Hidden,
    }
}
