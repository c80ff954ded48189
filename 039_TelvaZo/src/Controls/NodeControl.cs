/*
 * NodeControl shows, in its own place, the first control held by a linked NodeControlNode.
 * CMObject names that node, and EditSource mirrors its name for the editor, so setting CMObject
 * also announces EditSource. During OnInit, CreateControl runs before base initialization. It
 * takes the node's first control in one of two ways: as a byte-array clone of the node object when
 * the host has no Config, or from the node's "Controls" setting otherwise. It then gives that
 * control this control's ID and size and initializes it with the same host and holder. SetText is
 * a static helper that routes a caption into a frame's title, a frame's first button, or a button.
 */
using BOSCommon;
using BOSCommon.Drawing;
using BOSCommon.Helpers;
using BOSCommon.Helpers.Namespace;
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.Object;
using BOSCommon.Object.Attributes;
using DorroFen;
using TelvaZo.Common;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using TelvaZo.References;
using TelvaZo.Nodes;

namespace TelvaZo.Controls
{
    /// <summary>
    /// Control displaying the linked Node Control.
    /// </summary>
    [Serializable]
    [ControlInfo(DisplayName = "Node Control", Info = "Control displaying the linked Node Control.", 
        Icon="TextValue.svg", Parents = "TelvaZo.Controls.Frame, TelvaZo; TelvaZo.Nodes.PanelNode, TelvaZo")]
    public class NodeControl : ControlBase, IObjectControl, IThemeControlAutomatic, ISerializable
    {
        #region Fields

        private ThemeObjectReference mObject;
        private string mText;
        private Size mSize;
        /// <summary>
        /// The embedded control built by CreateControl. It stays null when the reference does not
        /// point at a NodeControlNode or that node has no controls.
        /// </summary>
        private ControlBase mControl;

        private string mControlName;

        #endregion Fields

        #region Constructors

        public NodeControl()
            : base()
        { }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        public NodeControl(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        { }

        #endregion Constructors

        #region Properties

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public override string UIControlType
        {
            get { return "TelvaZo.Controls.NodeControl"; }
        }

        [SettingInfo(DisplayName = "Object", Description = "Object controlled by this user control.")]
        public ThemeObjectReference CMObject
        {
            get { return mObject; }
            set
            {
                mObject = value;
                // EditSource has no setter and is derived from CMObject, so it must be announced
                // whenever CMObject changes.
                OnPropertyChanged("EditSource");
                OnPropertyChanged("CMObject");
            }
        }

        [SettingInfo(Hidden = true)]
        public string Text
        {
            get { return mText; }
            set
            {
                mText = value;
                OnPropertyChanged("Text");
            }
        }

        [SettingInfo]
        public override Size Size
        {
            get { return mSize; }
            set 
            {
                mSize = value;
                OnPropertyChanged("Size");
            }
        }

        [SettingInfo(Hidden = true)]
        public ControlBase Control
        {
            get { return mControl; }
            set
            {
               mControl = value;
               OnPropertyChanged("Control");
            }
        }

        [SettingInfo(DisplayName = "Source", Editor = "Theme.TypeEditors.NodeControlLinkTypeEditor", TemplateIgnore = true)]
        public string EditSource
        {
            get
            {
                // Null when no reference is set.
                return CMObject?.ObjectName;
            }
        }

        public string ControlName 
        {
            get { return mControlName; }
            set
            {
                mControlName = value;
                OnPropertyChanged("ControlName");
            }
        }

        #endregion Properties

        #region Methods

        protected override void OnCreate()
        {
            base.OnCreate();
            CMObject = new ThemeObjectReference();
            Location = new Point(0, 0);
            // A 0x0 size means the size has not been chosen, and CreateControl then adopts the
            // embedded control's size.
            Size = new Size(0, 0);
            Text = "";
        }

        protected override void OnInit()
        {
            // Called before base.OnInit, so Control is already set when base initialization runs.
            CreateControl();
            base.OnInit();
        }

        private void CreateControl()
        {
            // Only a node whose TypeString exactly equals this assembly-qualified name is
            // embedded; anything else leaves Control unchanged.
            if (CMObject?.ReferencedHost != null && ((GenericObject)CMObject.ReferencedHost.NodeObject).TypeString == "TelvaZo.Nodes.NodeControlNode, TelvaZo")
            {
                // With no Config, the node object's first control is cloned through a byte array,
                // so this control holds its own instance. Otherwise, the first entry of the node's
                // "Controls" setting is used as returned.
                if (Host.Config == null)
                {
                    var control = CMObject.ReferencedHost.NodeObject as NodeControlNode;
                    // A null node or an empty list makes this comparison false, so Control keeps
                    // its previous value.
                    if (control?.Controls.Count > 0)
                    {
                        Control = (ControlBase)ByteArrayUtil.GetObjectClone(control.Controls[0]);
                    }
                }
                else
                {
                    var controls = (List<IThemeControl>)CMObject.ReferencedHost.GetSetting("Controls");
                    if (controls?.Count > 0)
                    {
                        Control = (ControlBase)controls[0];
                    }
                }

                if (Control != null)
                {
                    Control.ID = ID;
                    // Both dimensions must be zero. Example: 0x0 with an embedded control of
                    // 120x40 gives 120x40 for both, while 200x50 resizes the embedded control to
                    // 200x50. A size of 0x40 is pushed onto the embedded control as it is.
                    if (Size.Width == 0 && Size.Height == 0)
                    {
                        Size = Control.Size;
                    }
                    Control.Size = Size;
                    // Init comes last, after the ID and size are in place.
                    Control.Init(Host, (HostObject)Holder);
                }
            }
        }

        #endregion Methods

        public static void SetText(IThemeControl ctrl, string text)
        {
            // A frame with a title bar gets the text on its title. Without a title bar, the text
            // goes to its first child if that child is a ButtonBase. In every other case nothing
            // changes.
            if (ctrl is Frame frame)
            {
                if (frame.TitleHeight > 0)
                {
                    frame.Text = text;
                    return;
                }
                else
                {
                    if (frame.Controls.Count > 0 && frame.Controls[0] is ButtonBase boxControl)
                    {
                        boxControl.Text = text;
                        return;
                    }
                }
            }
            else if (ctrl is ButtonBase)
            {
                ((ButtonBase)ctrl).Text = text;
            }
        }

        #region Interface Implementations

        #region IObjectControl

        NodeHost IObjectControl.Host
        {
            get { return Host; }
            set { Host = value; }
        }

        #endregion IObjectControl

        #region IThemeControl

        NodeHost IThemeControl.Host
        {
            get { return Host; }
            set { Host = value; }
        }

        #endregion IThemeControl

        #endregion Interface Implementations
    }
}
