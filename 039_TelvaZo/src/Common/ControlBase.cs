/*
 * Abstract base for theme controls placed in a node tree. It stores an ID, a name, a location and
 * a size, and each setter raises a change notification named after its property. The owning panel
 * is found by casting Root, and the holder control by casting Parent. During OnInit the control
 * calls UpdateTemplate, which either applies a node value's template to the control or drops a
 * reference that belongs to another control type.
 */
using System.Linq;
using System.Runtime.Serialization;

using BOSCommon;
using BOSCommon.Node;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.Node.Attributes;
using BOSCommon.Object.Attributes;
using BOSCommon.Object.Namespace;
using BOSCommon.Drawing;
using BOSCommon.Interfaces;
using BOSCommon.Node.Interfaces;

namespace TelvaZo.Common
{
    [Serializable]
    public abstract class ControlBase : HostObject, IThemeControl
    {
        [SettingInfo(Hidden = true, ClientOnly = true)]
        public abstract string UIControlType { get; }

        /// <summary>
        /// Null when the root object is not an IThemePanel.
        /// </summary>
        public IThemePanel? Panel
        {
            get
            {
                return Root as IThemePanel;
            }
        }

        protected ControlBase()
        {
        }

        protected ControlBase(SerializationInfo? info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            // New controls start at the origin with a 60 by 60 size; both values are marked
            // TemplateIgnore, so templates leave them alone.
            Location = new Point(0, 0);
            Size = new Size(60, 60);
        }

        [SettingInfo(Hidden = true)]
        public string ID
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
                OnPropertyChanged("ID");
            }
        }

        /// <summary>
        /// Null when the parent is not an IThemeControl.
        /// </summary>
        public IThemeControl? Holder
        {
            get
            {
                return Parent as IThemeControl;
            }
        }

        [SettingInfo(Hidden = true)]
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        [SettingInfo(DisplayName = "Location", Description = "Control's location.", TemplateIgnore = true)]
        public Point Location
        {
            get
            {
                return location;
            }

            set
            {
                location = value;
                OnPropertyChanged("Location");
            }
        }

        [SettingInfo(DisplayName = "Size", Description = "Control's size.", TemplateIgnore = true)]
        public virtual Size Size
        {
            get
            {
                return size;
            }

            set
            {
                size = value;
                OnPropertyChanged("Size");
            }
        }

        /// <summary>
        /// Acts only when the control is an IValueDataControl with AutoStyle on. For a value
        /// control, the template is applied only if the value data's Controls string equals this
        /// control's type string from Reflector. Otherwise the reference is cleared, so the control
        /// does not keep value data meant for another control type. Value data that is null is
        /// skipped. For an object control, only the one UIControlType compared below takes part.
        /// </summary>
        public virtual void UpdateTemplate()
        {
            if(this is IValueDataControl idc)
            {
                if (idc.AutoStyle)
                {
                    if (this is IValueControl vc)
                    {
                        if (vc.ObjectValue.ValueData != null)
                        {
                            if (((NodeValueInfo)vc.ObjectValue.ValueData).Controls == Reflector.GetTypeString(this.GetType()))
                                vc.ObjectValue.ValueData.SetTemplateToControl((IThemeControl)this, false);
                            else
                                vc.ObjectValue.ClearReference();
                        }
                    }
                    else if (this is IObjectControl oc)
                    {
                        // Single throws unless the referenced host node has exactly one value
                        // whose name is "Value".
                        if (UIControlType == "RenriLia.Tasks.Controls.VariableGroupControl")
                            oc.CMObject.ReferencedHost.NodeObject.NodeValues.Single(x => ((NodeValueInfo)x).Name == "Value").SetTemplateToControl((IThemeControl)this, false);
                    }
                }
            }
        }

        public virtual void ResetStyle()
        {

        }

        protected override void OnInit()
        {
            base.OnInit();
            // Runs after base.OnInit, so every initialized control gets its template refreshed as
            // the last step.
            UpdateTemplate();
        }

        /// <summary>
        /// Attaches the control to its node under the given holder control.
        /// </summary>
        public void Init(NodeHost host, IThemeControl holder)
        {
            // The holder is cast with as, so a holder that is not a HostObject reaches the base
            // Init as null.
            Init(host, holder as HostObject);
        }

        public ControlBase ShallowCopy()
        {
            // MemberwiseClone copies fields shallowly, so reference-typed fields are shared with
            // the original.
            return (ControlBase)MemberwiseClone();
        }

        /// <summary>
        /// Explicit interface implementation that reads and writes the inherited Host.
        /// </summary>
        NodeHost? IThemeControl.Host
        {
            get
            {
                return Host;
            }
            set
            { Host = value; }
        }

        private string id;
        private string name;
        private Point location;
        private Size size;
    }
}
