/*
 * Defines a designer control for one alarm partition, with Away, Stay and Disarm buttons whose
 * labels, colors, flat look and emergency buttons are editable settings. OnCreate gives every
 * setting its starting value through the property setters, so each assignment also calls
 * OnPropertyChanged. UIControlType returns the class's full name as a fixed string. At OnInit the
 * inherited CMObject is told to read Status, StatusName and Connected. ResetStyle clears just the
 * two colors.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Drawing;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Object.Attributes;
using TelvaZo.Common;
using TelvaZo.Nodes;
using TelvaZo.References;

namespace RenriLia.DSC.Controls
{
    [Serializable, ControlInfo(DisplayName = "Alarm Partition", Info = "Control for operating an alarm system's partition. Partition can be disarmed or armed in stay or away modes. Partition is disarmed by keying in a valid access code using the numeric keyboard and pressing the disarm button. Keypad entries are cleared by pressing the C button.", Icon = "AlarmPartition.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class AlarmPartition : NodeControlBase
    {
        /// <summary>
        /// Backing fields for the settings below; OnCreate sets all of them through their property
        /// setters.
        /// </summary>
        bool _Flat;
        string _AwayButtonLabel;
        string _StayButtonLabel;
        string _DisarmButtonLabel;
        Color _BackgroundColor;
        Color _ButtonColor;
        bool _ShowEmergencyButtons;

        public AlarmPartition() : base() { }
        public AlarmPartition(SerializationInfo info, StreamingContext context) : base(info, context) { }

        protected override void OnCreate()
        {
            base.OnCreate();

            // Starts at the parent's origin with a 300 by 300 size, the same defaults
            // VirtualKeypad uses.
            Location = new Point(0, 0);
            Size = new Size(300, 300);

            // Labels start as bracketed placeholder text; the setters do no checks, so any string,
            // including null, is stored as given.
            AwayButtonLabel = "[Away]";
            StayButtonLabel = "[Stay]";
            DisarmButtonLabel = "[Disarm]";
            // Both colors start as Color.Empty, the same value ResetStyle writes back later.
            BackgroundColor = Color.Empty;
            ButtonColor = Color.Empty;

            // Flat starts true and emergency buttons start shown.
            Flat = true;

            ShowEmergencyButtons = true;
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType
        {
            get
            {
                // The literal must equal the full class name, so renaming or moving the class
                // needs this string changed to match.
                return ("RenriLia.DSC.Controls.AlarmPartition");
            }
        }

        [SettingInfo(DisplayName = "Flat", Category = "Visual Appearance", Description = "Hide shades.")]
        public bool Flat
        {
            get { return _Flat; }
            // Every setter stores the value and then calls OnPropertyChanged with the property's
            // name, even when the value is unchanged; the other settings follow the same pattern.
            set
            {
                _Flat = value;

                OnPropertyChanged(nameof(Flat));
            }
        }

        [SettingInfo(DisplayName = "Away Button Label", Category = "Visual Appearance", Description = "Text displayed on the 'Away' function button.")]
        public string AwayButtonLabel
        {
            get
            {
                return _AwayButtonLabel;
            }
            set
            {
                _AwayButtonLabel = value;

                OnPropertyChanged(nameof(AwayButtonLabel));
            }
        }

        [SettingInfo(DisplayName = "Stay Button Label", Category = "Visual Appearance", Description = "Text displayed on the 'Stay' function button.")]
        public string StayButtonLabel
        {
            get
            {
                return _StayButtonLabel;
            }
            set
            {
                _StayButtonLabel = value;

                OnPropertyChanged(nameof(StayButtonLabel));
            }
        }

        [SettingInfo(DisplayName = "Disarm Button Label", Category = "Visual Appearance", Description = "Text displayed on the 'Disarm' function button.")]
        public string DisarmButtonLabel
        {
            get
            {
                return _DisarmButtonLabel;
            }
            set
            {
                _DisarmButtonLabel = value;

                OnPropertyChanged(nameof(DisarmButtonLabel));
            }
        }

        [SettingInfo(DisplayName = "Background Color", Category = "Visual Appearance", Description = "Background color of the control.")]
        public Color BackgroundColor
        {
            get { return _BackgroundColor; }
            set
            {
                _BackgroundColor = value;

                OnPropertyChanged(nameof(BackgroundColor));
            }
        }

        [SettingInfo(DisplayName = "Button Color", Category = "Visual Appearance", Description = "Color of keypad buttons.")]
        public Color ButtonColor
        {
            get { return _ButtonColor; }
            set
            {
                _ButtonColor = value;

                OnPropertyChanged(nameof(ButtonColor));
            }
        }

        [SettingInfo(DisplayName = "Show Emergency Buttons ", Category = "Visual Appearance", Description = "Enables or disables emergency buttons.")]
        public bool ShowEmergencyButtons
        {
            get { return _ShowEmergencyButtons; }
            set
            {
                _ShowEmergencyButtons = value;

                OnPropertyChanged(nameof(ShowEmergencyButtons));
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Runs after base.OnInit and requests three values by name. AlarmPartitionLabel
            // requests the same three, so both controls read the same data. CMObject is
            // dereferenced directly here, so it must already be set when OnInit runs.
            CMObject.ReadValues = ["Status", "StatusName", "Connected"];
        }

        /// <summary>
        /// Clears only the two colors; the labels, Flat and ShowEmergencyButtons keep their current
        /// values.
        /// </summary>
        public override void ResetStyle()
        {
            BackgroundColor = Color.Empty;
            ButtonColor = Color.Empty;
        }
    }
}
