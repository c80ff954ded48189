using System;
using System.Runtime.Serialization;
using BOSCommon.Object.Attributes;
using TelvaZo.Common;
using BOSCommon.Interfaces;
using BOSCommon.Helpers.Namespace;
using BOSCommon.References;



namespace TelvaZo.Controls
{
    /// <summary>
    /// General control for displaying and setting date and time.
    /// </summary>
    [Serializable, ControlInfo(DisplayName = "Date Time General", Info = "Control for displaying and setting date and time.",
        Icon = "TextValue.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class DateTimeGeneral : ButtonValueNoStat
    {
        // Private fields
        private TimeFormatEnum timeFormat;
        private DateFormatEnum dateFormat;
        private string dateDelimeter;
        private string timeDelimeter;
        private bool enableEdit;

        /// <summary>
        /// Initializes a new instance of the DateTimeGeneral class.
        /// </summary>
        public DateTimeGeneral() : base() { }
        /// <summary>
        /// Initializes a new instance of the DateTimeGeneral class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        public DateTimeGeneral(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// Called when the control is created in the host's control set.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            // The image and format defaults are set after base.OnCreate so they take precedence
            // over anything the base assigns.
            Image = new ImageReference("TextValue.svg");

            // Delimiters are plain strings with no length check, so a multi-character or empty
            // separator is stored as given.
            DateDelimeter = "/";
            TimeDelimeter = ":";
            DateFormat = DateFormatEnum.ddMMyyyy;
            TimeFormat = TimeFormatEnum.HHmm;
        }
      
        #region Public Properties

        /// <summary>
        /// Gets the true value all time.
        /// </summary>
        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ButtonForm => true;

        /// <summary>
        /// Gets the value whether the control is settable.
        /// </summary>
        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ButtonSettable => EnableEdit;

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType => "TelvaZo.Controls.DateTimeGeneralControl";


        /// <summary>
        /// Gets or sets the current time format.
        /// </summary>
        [SettingInfo(DisplayName = "Time Format", Category = "\tDateTime Format",
            Description = "Defines the format used to display time.")]
        public TimeFormatEnum TimeFormat
        {
            get => timeFormat;
            set
            {
                timeFormat = value;
                OnPropertyChanged("TimeFormat");
            }
        }
        /// <summary>
        /// Gets or sets the current date format.
        /// </summary>
        [SettingInfo(DisplayName = "Date Format", Category = "\tDateTime Format",
            Description = "Defines the format used to display dates.")]
        public DateFormatEnum DateFormat
        {
            get => dateFormat;
            set
            {
                dateFormat = value;
                OnPropertyChanged("DateFormat");
            }
        }
        /// <summary>
        /// Gets or sets the current date delimiter, i.e. '/'.
        /// </summary>
        [SettingInfo(DisplayName = "Date Delimiter", Category = "\tDateTime Format",
            Description = "Specifies the character used to separate date components (e.g., '/', '-', or '.').")]
        public string DateDelimeter
        {
            get => dateDelimeter;
            set
            {
                // No validation is applied; null is stored as given and passed on through the
                // change notification.
                dateDelimeter = value;
                OnPropertyChanged("DateDelimeter");
            }
        }
        /// <summary>
        /// Gets or sets the current time delimiter, i.e. ':'.
        /// </summary>
        [SettingInfo(DisplayName = "Time Delimiter", Category = "\tDateTime Format",
            Description = "Specifies the character used to separate time components (e.g., ':').")]
        public string TimeDelimeter
        {
            get => timeDelimeter;
            set
            {
                timeDelimeter = value;
                OnPropertyChanged("TimeDelimeter");
            }
        }
        /// <summary>
        /// Gets or sets the value that determines whether it is possible to edit time and date.
        /// </summary>
        [SettingInfo(DisplayName = "Enable Edit", Category = "Operation")]
        public bool EnableEdit
        {
            get => enableEdit;
            set
            {
                // The value is stored and notified even when unchanged; there is no equality guard
                // here.
                enableEdit = value;
                // ButtonSettable is derived from EnableEdit, so its change is announced together
                // with EnableEdit for anything bound to either.
                OnPropertyChanged("ButtonSettable");
                OnPropertyChanged("EnableEdit");
            }
        }
        #endregion
    }
}
