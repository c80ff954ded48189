/*
 * Abstract control bound to a single theme object reference through IObjectControl. OnCreate runs
 * the base setup, which gives an origin location and a 60 by 60 size. It then assigns an empty
 * object reference and a frame color built from the name "Frame". CMObject, FrameColor and Text
 * each raise a change notification named after the property. FrameColor and Text are hidden from
 * settings, and Text is also client-only. The interface's Host maps onto the inherited Host, so
 * callers using either view read and write the same host.
 */
using System.Runtime.Serialization;


using BOSCommon.Drawing;
using BOSCommon.Object.Attributes;
using BOSCommon.Node;
using BOSCommon.Node.Common;

using TelvaZo.References;

using BOSCommon.References;
using BOSCommon.Interfaces;

namespace TelvaZo.Common
{
    public abstract class NodeControlBase : ControlBase, IObjectControl
    {
        protected NodeControlBase()
        {
        }

        protected NodeControlBase(SerializationInfo? info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            CMObject = new ThemeObjectReference();
            FrameColor = new Color("Frame");
        }

        [SettingInfo(DisplayName = "Object", Description = "Object's value controlled by this user control.", OldSerName = "CMObjectName")]
        public ThemeObjectReference CMObject
        {
            get
            {
                return cmobject;
            }
            set
            {
                cmobject = value;
                OnPropertyChanged("CMObject");
            }
        }

        [SettingInfo(Hidden = true)]
        public Color FrameColor
        {
            get
            {
                return frameColor;
            }
            set
            {
                frameColor = value;
                OnPropertyChanged("FrameColor");
            }
        }

        [SettingInfo(Hidden = true, ClientOnly = true)]
        public string? Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
                OnPropertyChanged("Text");
            }
        }

        NodeHost? IObjectControl.Host
        {
            get
            {
                return Host;
            }
            set
            { Host = value; }
        }

        private ThemeObjectReference cmobject;
        private Color frameColor;
        private string? text;
    }
}
