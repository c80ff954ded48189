/*
 * Spacer is a plain control whose only setting is a background color. OnCreate starts that color
 * at Color.Empty, and UIControlType names the client control that draws it. The explicit
 * IThemeControl.Host maps onto the inherited Host.
 */
using BOSCommon;
using BOSCommon.Drawing;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Node.Common;
using BOSCommon.Interfaces;
using BOSCommon.Object.Attributes;
using TelvaZo.Common;
using System;
using System.Runtime.Serialization;

namespace TelvaZo.Controls
{
    /// <summary>
    /// Spacer control fills an empty space inside a frame.
    /// </summary>
    [Serializable]
    [ControlInfo(DisplayName = "Spacer", Info = "Spacer control fills an empty space inside a frame.", Icon = "Spacer.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class Spacer : ControlBase, IThemeControlOther
    {
        private Color mBackColor;

        public Spacer() :
            base()
        { }

        public Spacer(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        { }


        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType
        {
            get { return "TelvaZo.Controls.SpacerControl"; }
        }


        [SettingInfo(DisplayName = "Back Color", Category = "\tAppearance", Description = "Control's background color.")]
        public Color BackColor
        {
            get { return mBackColor; }
            set
            {
                mBackColor = value;
                OnPropertyChanged("BackColor");
            }
        }


        protected override void OnCreate()
        {
            base.OnCreate();
            // Assigned through the property, so even this default raises a BackColor change.
            BackColor = Color.Empty;
        }


        #region Interface Implementations

        #region IThemeControl

        /// <summary>
        /// Forwards to the inherited Host, so the interface view and the class share one value.
        /// </summary>
        NodeHost IThemeControl.Host
        {
            get { return Host; }
            set { Host = value; }
        }

        #endregion IThemeControl

        #endregion Interface Implementations
    }
}
