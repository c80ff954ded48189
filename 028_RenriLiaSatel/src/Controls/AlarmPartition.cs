/*
 * Defines a partition keypad control on NodeControlBase whose settings are serialisable and shown
 * in the designer under the attribute names. OnCreate fills in defaults for a new control. Each
 * property setter stores its field and raises a change notice named after the property. OnInit
 * tells the base class's CMObject which values to read, and ResetStyle undoes only the two
 * colours.
 */
using BOSCommon.Drawing;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Object.Attributes;
using TelvaZo.Common;
using TelvaZo.References;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RenriLia.Satel.Controls
{
    [Serializable]
    [ControlInfo(DisplayName = "Alarm Partition",
    Info = "Control for operating an alarm system's partition. Partition can be disarmed or armed in stay or away modes. Partition is disarmed by keying in a valid access code using the numeric keyboard and pressing the disarm button. Keypad entries are cleared by pressing the C button.",
    Icon = "AlarmPartition.svg",
    Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class AlarmPartition : NodeControlBase
    {
        public AlarmPartition() { }

        /// <summary>
        /// Deserialisation constructor; all restoring of stored settings is left to the base class.
        /// </summary>
        public AlarmPartition(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        protected override void OnCreate()
        {
            base.OnCreate();
            // Defaults for a new control: a 300 by 300 box at the origin, a transparent
            // background, the named colour "Button" for keys, and a flat look.
            Location = new Point(0, 0);
            Size = new Size(300, 300);
            BackgroundColor = Color.Transparent;
            ButtonColor = new Color("Button");
            Flat = true;
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType
        {
            get { return "RenriLia.Satel.Controls.AlarmPartition"; }
        }

        private bool mFlat;
        [SettingInfo(DisplayName = "Flat", Category = "Visual Appearance", Description = "Hide shades.")]
        public bool Flat
        {
            get { return mFlat; }
            set
            {
                mFlat = value;
                // The string passed here must match the property name exactly, since the notice
                // identifies the property only by that string.
                OnPropertyChanged("Flat");
            }
        }

        private Color mBackgroundColor;
        [SettingInfo(DisplayName = "Background Color", Category = "Visual Appearance", Description = "Background color of the control.")]
        public Color BackgroundColor
        {
            get { return mBackgroundColor; }
            set
            {
                mBackgroundColor = value;
                OnPropertyChanged("BackgroundColor");
            }
        }

        private Color mButtonColor;
        [SettingInfo(DisplayName = "Button Color", Category = "Visual Appearance", Description = "Color of keypad buttons.")]
        public Color ButtonColor
        {
            get { return mButtonColor; }
            set
            {
                mButtonColor = value;
                OnPropertyChanged("ButtonColor");
            }
        }

        protected override void OnInit()
        {
            base.OnInit();
            // A fresh list replaces any earlier one on each init, asking the bound object for
            // exactly Status, StatusName and Connected.
            CMObject.ReadValues = new List<string>()
            {
                "Status",
                "StatusName",
                "Connected"
            };
        }

        public override void ResetStyle()
        {
            // Only the two colours go back to Color.Empty; Flat, size and location keep their
            // current values.
            BackgroundColor = Color.Empty;
            ButtonColor = Color.Empty;
        }
    }
}
