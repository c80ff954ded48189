/*
 * ColorPicker is a button-style control for choosing a light color. It is always settable, and a
 * new instance shows a status light but no status text. Its only behaviour is in OnInit: when the
 * hidden EnableWhiteChannel flag is set, it looks up the node the control is bound to. For certain
 * target types it then moves the flag onto that node's object and clears it here. The remaining
 * members are settings that raise change notifications.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Xml.Serialization;
using BOSCommon;
using BOSCommon.Node.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.Data;
using BOSCommon.Interfaces;
using BOSCommon.References;
using BOSCommon.Object.Attributes;
using BOSCommon.Node.Object;
using System.Runtime.Serialization;
using BOSCommon.Helpers;
using BOSCommon.Helpers.Namespace;
using TelvaZo.Common;
using TelvaZo.Helpers;

namespace TelvaZo.Controls
{
    [Serializable()]
    [ControlInfo(DisplayName = "Color Picker", Info = "Control for displaying and setting the color of light emitted by DALI multicolor lamps. Control displays the current emitted light's color as status light. When the control is clicked a form appears with a color wheel. The desired color is picked on the color wheel and slider and is displayed as the form's background color. Two shortcut buttons that set white and black colors are displayed on the form's bottom left corner. Form is closed by clicking on OK (changes are accepted) or Cancel (changes are discarded) buttons in the form's bottom right corner.", Icon = "ColorPicker.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class ColorPicker : ButtonValueNoStat
    {
        public ColorPicker()
        {
        }

        /// <summary>
        /// Deserialization constructor. All restoring is left to the base class.
        /// </summary>
        public ColorPicker(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            // Base creation runs before these defaults are applied.
            base.OnCreate();
            Image = new ImageReference("ColorPicker.svg");
            ShowStatusLight = true;
            ShowStatusText = false;
        }

        #region Control Settings

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType
        {
            get { return "TelvaZo.Controls.ColorPickerControl"; }
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ButtonSettable
        {
            get
            {
                // Always true, independent of any other setting.
                return true;
            }
        }

        /// <summary>
        /// Has no initializer, so it is false until OnCreate sets it to true for a new control.
        /// </summary>
        private bool ShowStatusLightField;
        [SettingInfo(DisplayName = "Show Color", Category = "Status", Description = "Show current selected color converted into text value. ")]
        public bool ShowStatusLight
        {
            get
            {   return ShowStatusLightField;
            }
            set
            {   ShowStatusLightField = value;
                OnPropertyChanged("ShowStatusLight");
            }
        }

        private bool ShowStatusTextField = false;
        /// <summary>
        /// The OnCreate default sets this to false. OldSerName gives ShowStatusValue as an older
        /// serialized name for this setting.
        /// </summary>
        [SettingInfo(DisplayName = "Show Text", Category = "Status", Description = "Show current selected color converted into text value. ", OldSerName = "ShowStatusValue")]
        public bool ShowStatusText
        {
            get
            {   return ShowStatusTextField;
            }
            set
            {   ShowStatusTextField = value;
                OnPropertyChanged("ShowStatusText");
            }
        }

        private bool EnableWhiteChannelField = false;
        /// <summary>
        /// Hidden from the designer. OnInit reads it and may clear it.
        /// </summary>
        [SettingInfo(DisplayName = "Enable White Channel", Category = "Status", Description = "Enable setting of white channel.", Hidden = true)]
        public bool EnableWhiteChannel
        {
            get
            {   return EnableWhiteChannelField;
            }
            set
            {   EnableWhiteChannelField = value;
                OnPropertyChanged("EnableWhiteChannel");
            }
        }

        protected override void OnInit()
        {   
            // Base initialization runs first, before the bound object is looked up.
            base.OnInit();
            if (EnableWhiteChannel)
            {
                // Finds the node named by this control's bound object, passing true as the second
                // argument.
                NodeHost dest = Host.BuildingNode.GetNode(ObjectValue.ObjectName, true);
                // Upper-casing makes the match ignore case, so a type of "Hue.Lights.ColorLight"
                // becomes "HUE.LIGHTS.COLORLIGHT" and matches the second test.
                string ObjectType = dest.NodeObject.TypeData.Type.ToUpper();
                // Contains is a substring test, so any type whose name includes one of these
                // fragments qualifies.
                if (ObjectType.Contains("RGBMIXER") || ObjectType.Contains("HUE.LIGHTS.COLORLIGHT") || ObjectType.Contains("HUE.LIGHTS.EXTENDEDLIGHT"))
                {
                    // Copies the flag onto the target object's own EnableWhiteChannel setting.
                    dest.NodeObject.SetSetting("EnableWhiteChannel", true);
                    // Clearing the flag means later initializations skip the lookup. For any other
                    // target type the flag stays set, and the check repeats on every OnInit.
                    EnableWhiteChannel = false;
                }
            }
        }
        #endregion
    }
}
