/*
 * Defines a virtual keypad control with the same 300 by 300 starting layout, flat look and color
 * settings as AlarmPartition, but with no button labels or emergency-button setting. Each setter
 * stores its value and then calls OnPropertyChanged with the property's name. At OnInit the
 * inherited CMObject is set to read LcdUpdate, LedReady, LedArmed, LedAC and LedTrouble.
 * ResetStyle clears the two colors back to Color.Empty.
 */
using System;
using System.Runtime.Serialization;
using RenriLia.DSC.Common;
using BOSCommon.Drawing;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Object.Attributes;
using TelvaZo.Common;
using TelvaZo.Nodes;
using TelvaZo.References;

namespace RenriLia.DSC.Controls
{
    /// <summary>
    /// Uses the AlarmPartition.svg icon, the same one AlarmPartition uses.
    /// </summary>
    [Serializable, ControlInfo(DisplayName = "Virtual Keypad", Info = "Virtual keypad ccontrol.", Icon = "AlarmPartition.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class VirtualKeypad : NodeControlBase
    {
        bool _Flat;
        Color _BackgroundColor;
        Color _ButtonColor;

        public VirtualKeypad() : base() { }
        public VirtualKeypad(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        protected override void OnCreate()
        {
            base.OnCreate();

            Location = new Point(0, 0);

            Size = new Size(300, 300);

            BackgroundColor = Color.Empty;
            ButtonColor = Color.Empty;

            Flat = true;
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType
        {
            get
            {
                // The literal must equal the full class name, so renaming or moving the class
                // needs this string changed to match.
                return ("RenriLia.DSC.Controls.VirtualKeypad");
            }
        }

        [SettingInfo(DisplayName = "Flat", Category = "Visual Appearance", Description = "Hide shades.")]
        public bool Flat
        {
            get { return _Flat; }
            set
            {
                _Flat = value;

                OnPropertyChanged(nameof(Flat));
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

        protected override void OnInit()
        {
            base.OnInit();
            
            // Requests five values by name, none of which overlap with the Status, StatusName and
            // Connected values that the partition controls read; CMObject must be non-null by this
            // point.
            CMObject.ReadValues = ["LcdUpdate", "LedReady", "LedArmed", "LedAC", "LedTrouble"];

        }

        /// <summary>
        /// Resets only the two colors; Flat keeps its current value.
        /// </summary>
        public override void ResetStyle()
        {
            BackgroundColor = Color.Empty;
            ButtonColor = Color.Empty;
        }
    }
}
