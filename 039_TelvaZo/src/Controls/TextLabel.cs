/*
 * TextLabel is a button-form control that shows fixed text from the theme rather than a bound
 * value, plus a separately stored StatusText. OnCreate sets the inherited Text to the placeholder
 * "Text". ButtonForm is true, and IThemeControl.Host forwards to the inherited Host.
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
    /// Control for displaying static text. The text is independent of any system variables.
    /// </summary>
    [Serializable]
    [ControlInfo(DisplayName = "Text Label", Info = "Control for displaying static text. The text is independent of any system variables.", 
        Icon="TextValue.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class TextLabel : ButtonBase, IThemeControlOther
    {
        #region Fields

        /// <summary>
        /// This value is only stored and announced; the shown code does not combine it with Text.
        /// </summary>
        private string mStatusText;

        #endregion Fields

        #region Constructors

        public TextLabel() :
            base()
        { }

        public TextLabel(SerializationInfo info, StreamingContext ctxt)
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
        public override string UIControlType
        {
            get { return "TelvaZo.Controls.TextLabelControl"; }
        }


        [SettingInfo(DisplayName = "Status Text", Category = "\t\t\t\tAppearance", Description = "Control's status text.")]
        public string StatusText
        {
            get { return mStatusText; }
            set 
            {
                mStatusText = value;
                OnPropertyChanged("StatusText");
            } 
        }

        #endregion Properties

        protected override void OnCreate()
        {
            base.OnCreate();
            // Set after base.OnCreate, so this placeholder replaces any text the base assigned.
            Text = "Text";
        }

        #region Interface Implementations

        #region IThemeControl

        /// <summary>
        /// Forwards to the inherited Host, so both views share one value.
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
