/*
 * Defines a schedule button. OnCreate sets the schedule image, turns on both the enabled and
 * settings permissions, and sets the schedule on-colour. OnInit narrows the referenced object's
 * reads to its Enabled value. ButtonSettable is derived from AllowEnabled or AllowSettings, so
 * both setters raise its change notification along with their own.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.References;
using TelvaZo.Common;
using BOSCommon.Drawing;
using BOSCommon.Object.Attributes;

namespace RenriLia.Tasks.Controls
{
    [Serializable]
    [BOSCommon.Helpers.Namespace.ControlInfo(
        DisplayName = "Schedule",
        Info = "Control for changing the settings of a schedule task.",
        Icon = "TasksSchedule.svg",
        Parents = "TelvaZo.Controls.Frame, TelvaZo; " +
                  "TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class Schedule : ButtonObject
    {
        #region Constructors
        public Schedule(): base() {}
        public Schedule(SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
        {

        }
    

        protected override void OnCreate()
        {
            base.OnCreate();

            Image = new ImageReference("Tasks\\Schedule.svg");

            AllowEnabled = true;
            AllowSettings = true;


            // The off state keeps no colour; only the on state is coloured.
            StatusColorOff = Color.Empty;
            StatusColorOn = new Color("Schedule");

        }
        #endregion
        #region Properties
        /// <summary>
        /// False only when both flags are off. AllowEnabled true with AllowSettings false still
        /// yields true.
        /// </summary>
        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ButtonSettable => AllowEnabled || AllowSettings;
        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType => "RenriLia.Tasks.Controls.ScheduleControl";

        private bool _AllowSettings;
        [SettingInfo(DisplayName = "Allow Settings", Category = "Settings", Description = "Allow event setting.")]
        public bool AllowSettings
        {
            get => _AllowSettings;
            set
            {
                _AllowSettings = value;
                OnPropertyChanged(nameof(ButtonSettable));
                OnPropertyChanged(nameof(AllowSettings));
            }
        }

        private bool _AllowEnabled;

        [SettingInfo(DisplayName = "Allow Enabled", Category = "Settings", Description = "Allow Enabled setting.")]
        public bool AllowEnabled
        {
            get => _AllowEnabled;
            set
            {
                _AllowEnabled = value;
                // ButtonSettable is announced here because it depends on this flag and has no
                // stored value to update.
                OnPropertyChanged(nameof(ButtonSettable));
                OnPropertyChanged(nameof(AllowEnabled));
            }
        }
        #endregion
        #region Overrides

        protected override void OnInit()
        {
            base.OnInit();
            if (CMObject != null)
            {
                // Only Enabled is read, unlike Scene's state, name and icon. This step is skipped
                // when no object is referenced.
                CMObject.ReadValues = ["Enabled"];
            }
        }

        #endregion
    }
}
