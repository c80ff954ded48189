/*
 * TextValue is a value display built on ButtonValueNoStat that adds a unit string and an edit
 * switch. ButtonSettable follows EnableEdit, so the EnableEdit setter announces both. OnCreate
 * sets a text image and an empty unit, and UIControlType names the client control.
 */
using BOSCommon;
using BOSCommon.Drawing;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Node.Common;
using BOSCommon.Object.Attributes;
using TelvaZo.Common;
using System;
using System.Runtime.Serialization;

namespace TelvaZo.Controls
{
    /// <summary>
    /// Control for displaying controlled property's as text.
    /// </summary>
    [Serializable]
    [ControlInfo(DisplayName = "Text Value", Info = "Control for displaying controlled property's as text.", 
        Icon="TextValue.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class TextValue : ButtonValueNoStat
    {
        #region Fields

        private string mUnit;
        /// <summary>
        /// Backing field for EnableEdit. OnCreate does not set it, so it starts false and new
        /// instances are not editable.
        /// </summary>
        private bool mEditEnable;

        #endregion Fields

        #region Constructors

        public TextValue()
            : base()
        { }

        public TextValue(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        { }

        #endregion Constructors

        #region Properties

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ButtonForm
        {
            get { return true; }
        }


        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override bool ButtonSettable
        {
            // Derived with no setter; its change is announced from the EnableEdit setter.
            get { return EnableEdit; }
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType
        {
            get { return "TelvaZo.Controls.TextValueControl"; }
        }
        



        [SettingInfo(DisplayName = "Unit", Category = "\tAppearance", Description = "Controlled property's physical unit if the controlled property's value represents a physical measurement.", Translate=true)]
        public string Unit
        {
            get { return mUnit; }
            set
            {
                mUnit = value;
                OnPropertyChanged("Unit");
            }
        }


        [SettingInfo(DisplayName="Enable Edit", Category="Operation")]
        public bool EnableEdit
        {
            get { return mEditEnable; }
            set
            {
                mEditEnable = value;
                // ButtonSettable has no field of its own, so this notification is the only signal
                // that it changed.
                OnPropertyChanged("ButtonSettable");
                OnPropertyChanged("EnableEdit");
            }
        }

        #endregion Properties

        protected override void OnCreate()
        {
            base.OnCreate();
            Image = new BOSCommon.References.ImageReference("TextValue.svg");
            // An empty string rather than null, so the unit starts out blank.
            Unit = string.Empty;
        }
    }
}
