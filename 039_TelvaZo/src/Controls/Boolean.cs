/*
 * Boolean is a designer control bound to a boolean value, and its ControlType setting decides how
 * it behaves. ButtonSettable and EnableInvert are computed from ControlType, so the ControlType
 * setter raises change notifications for both of them as well as for itself. OnCreate gives a new
 * control its defaults: toggle mode, an image, and false as the value a SetButton sends.
 * SetTemplate first applies the base template settings and then copies the three settings of this
 * class from another Boolean.
 */
using BOSCommon.Helpers.Namespace;
using BOSCommon.Helpers.Translations;
using System;
using System.ComponentModel;
using System.Drawing;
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
using TelvaZo.Common;
using TelvaZo.Helpers;

namespace TelvaZo.Controls
{
    [Serializable()]
    [ControlInfo(DisplayName = "Boolean", Info = "Control for displaying and setting boolean (ON/OFF, true/false, YES/NO, 1/0) values. Can be configured as a SetButton, Label or a ToggleButton.", Icon = "ThemeBoolean.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo", HasTemplates = true)]
    public class Boolean : ButtonValue, IValueDataBoolean
    {
        public Boolean()
        {
        }

        /// <summary>
        /// Deserialization constructor. It hands the serialized state to the base class and reads
        /// nothing of its own.
        /// </summary>
        public Boolean(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            // The base initialization runs first, so the assignments below are applied after
            // anything it sets.
            base.OnCreate();
            // Assigning through the property also raises the ButtonSettable and EnableInvert
            // notifications for the new mode.
            ControlType = BoolControlType.ToggleButton;
            Image = new ImageReference("Boolean.svg");
            SetButtonValue = false;
        }

        #region Control Settings
        /// <summary>
        /// Only ToggleButton, SetButton and BlindActuator let the user change the value. Any other
        /// ControlType, such as Label, makes this false.
        /// </summary>
        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ButtonSettable
        {
            get
            {
                switch (ControlType)
                {
                    case BoolControlType.ToggleButton:
                    case BoolControlType.SetButton:
                    case BoolControlType.BlindActuator:
                        return true;
                    default:
                        return false;
                }
            }
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ButtonForm
        {
            get
            {
                // Always true, whatever ControlType is.
                return true;
            }
        }

        /// <summary>
        /// True only for ToggleButton and Label. InvertValue names this property as its filter, so
        /// the Invert Value setting is offered only while this is true.
        /// </summary>
        [SettingInfo(Hidden = true, ClientOnly = true)]
        public bool EnableInvert
        {
            get
            {
                return ControlType == BoolControlType.ToggleButton || ControlType == BoolControlType.Label;
            }
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType
        {
            // Type name of the client-side control that renders this one.
            get { return "TelvaZo.Controls.BooleanControl"; }
        }

        /// <summary>
        /// Backing field for ControlType. It starts as ToggleButton, the same value OnCreate
        /// assigns.
        /// </summary>
        BoolControlType ControlTypeField = BoolControlType.ToggleButton;

        [SettingInfo(DisplayName = "Control Type", Category = "Operation", Description = "Control's display type. ToggleButton is a button that toggles controlled property's value. Label is a read only control - only displays the controlled property's state and does not set the controlled property's value. SetButton sends a predefined value to current controlled property. SetButton can also be configured to display a confirmation dialog before changing the controlled property's state", TemplateSettable = true)]
        public BoolControlType ControlType
        {
            get
            {   return ControlTypeField;
            }
            set
            {
                ControlTypeField = value;
                // ButtonSettable and EnableInvert have no setters of their own; their values
                // follow ControlType. Without these notifications, bound views would keep showing
                // values computed from the old type.
                OnPropertyChanged("ButtonSettable");
                OnPropertyChanged("EnableInvert");
                OnPropertyChanged("ControlType");
            }
        }

        bool InvertValueField = false;
        [SettingInfo(DisplayName = "Invert Value", Category = "Operation", Description = "Invert the input value.", FilterPropertyName = "EnableInvert", FilterPropertyValue = true, TemplateSettable = true)]
        public bool InvertValue
        {
            get
            {   return InvertValueField;
            }
            set
            {   InvertValueField = value;
                OnPropertyChanged("InvertValue");
            }
        }

        /// <summary>
        /// The attribute filter offers this setting only while ControlType is SetButton.
        /// </summary>
        bool SetButtonValueField = false;
        [SettingInfo(DisplayName = "Set Button Value", Category = "Operation", Description = "Value that the controlled property will be set to when the SetButton is clicked.", FilterPropertyName = "ControlType", FilterPropertyValue = BoolControlType.SetButton, TemplateSettable = true)]
        public bool SetButtonValue
        {
            get
            {   return SetButtonValueField;
            }
            set
            {   SetButtonValueField = value;
                OnPropertyChanged("SetButtonValue");
            }
        }

        public override void SetTemplate(IThemeControl ctl, bool image)
        {
            // The base settings are copied before the settings of this class.
            base.SetTemplate(ctl, image);
            // A direct cast, so a template that is not a Boolean throws InvalidCastException.
            Boolean tmpl = (Boolean)ctl;
            // ControlType is copied first, so its setter refreshes the dependent flags before the
            // remaining values arrive.
            ControlType = tmpl.ControlType;
            SetButtonValue = tmpl.SetButtonValue;
            InvertValue = tmpl.InvertValue;
        }

        #endregion
    }
}
