/*
 * User is a button control tied to an object through a ThemeObjectReference. It takes its image
 * from that object when the object is a DorroFen.User. OnCreate creates the empty reference, and
 * OnInit reads it after base initialization. ButtonSettable is true unconditionally, and
 * IObjectControl.Host forwards to the inherited Host.
 */
using BOSCommon;
using BOSCommon.Drawing;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Node.Common;
using BOSCommon.Object.Attributes;
using TelvaZo.Common;
using TelvaZo.References;
using System;
using System.Runtime.Serialization;

namespace TelvaZo.Controls
{
    [Serializable]
    [ControlInfo(DisplayName = "User", Info = "", Icon="ThemeClock.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class User : ButtonBase, IObjectControl
    {
        #region Fields

        /// <summary>
        /// CMObject instance field
        /// </summary>
        private ThemeObjectReference mObject;


        #endregion Fields

        #region Constructors

        public User()
            : base()
        { }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        public User(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        { }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Unlike the other overrides in this file, this one carries no SettingInfo attribute.
        /// </summary>
        public override bool ButtonSettable
        {
            get { return true; }
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType
        {
            get { return "TelvaZo.Controls.UserControl"; }
        }
        


        [SettingInfo(DisplayName = "Object", Description = "Object controlled by this user control.")]
        public ThemeObjectReference CMObject
        {
            get { return mObject; }
            set
            {
                mObject = value;
                OnPropertyChanged("CMObject");
            }
        }

        #endregion Properties

        protected override void OnCreate()
        {
            base.OnCreate();
            // OnInit dereferences CMObject without a null check, so it is set here to a non-null
            // reference.
            CMObject = new ThemeObjectReference();
        }

        protected override void OnInit()
        {
            base.OnInit();
            // The image is taken from the referenced DorroFen.User after base initialization;
            // when there is no host or the node is not a user, Image becomes null.
            Image = (CMObject.ReferencedHost?.NodeObject as DorroFen.User)?.Image;
        }


        #region Interface Implementations

        #region IObjectControl

        /// <summary>
        /// Forwards to the inherited Host, so the interface and the class share one host value.
        /// </summary>
        NodeHost IObjectControl.Host
        {
            get { return Host; }
            set { Host = value; }
        }

        #endregion IObjectControl

        #endregion Interface Implementations
    }
}
