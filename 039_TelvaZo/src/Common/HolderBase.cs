/*
 * Container control that keeps a list of child theme controls and walks it recursively. Lookup by
 * ID searches depth-first and returns the first match, descending into any child that is itself a
 * container. UpdateIds and UpdateTemplates walk the tree the same way. Child IDs are built from
 * this holder's ID plus each child's index in Controls, so a holder's own ID must be set before
 * its children are numbered. Lookup walks AllControls, which subclasses may widen, while numbering
 * and template updates walk Controls only.
 */
using System.Runtime.Serialization;


using BOSCommon.Object.Attributes;
using BOSCommon.Node.Common;

using System.Collections.Generic;

using BOSCommon.Interfaces;

namespace TelvaZo.Common
{
    public abstract class HolderBase : ControlBase, IThemeContainer, IThemeControl
    {
        protected HolderBase()
        {
        }

        protected HolderBase(SerializationInfo? info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            Controls = new List<IThemeControl>();
        }

        [SettingInfo(DisplayName = "Controls", Description = "Control collection.", Hidden = true)]
        public List<IThemeControl> Controls
        {
            get
            {
                return controls;
            }

            // The setter also notifies AllControls, because the default AllControls returns this
            // same list.
            set
            {
                controls = value;
                OnPropertyChanged("AllControls");
                OnPropertyChanged("Controls");
            }
        }

        public virtual List<IThemeControl> AllControls
        {
            get
            {
                return Controls; 
            }
        } 
        
        /// <summary>
        /// Each child's own ID is compared first. Only when it differs and the child is a container
        /// is that child's subtree searched. Null comes back only after the whole tree misses.
        /// </summary>
        public IThemeControl? GetControlByID(string controlId)
        {
            foreach (IThemeControl ctl in AllControls)
            {
                if (ctl.ID == controlId)
                    return ctl;
                else if (ctl is IThemeContainer container)
                {
                    IThemeControl? rslt = container.GetControlByID(controlId);
                    if (rslt != null)
                        return rslt;
                }
            }

            return null;
        }

        /// <summary>
        /// Example: a holder with ID "P" and three children gives them "P.0", "P.1" and "P.2". A
        /// nested container at "P.1" is renamed before it recurses, so its children become "P.1.0"
        /// and so on.
        /// </summary>
        public virtual void UpdateIds()
        {
            foreach(IThemeControl ctl in Controls)
            {
                ctl.ID = ID + "." + Controls.IndexOf(ctl);
                if (ctl is IThemeContainer container)
                    container.UpdateIds();
            }
        }

        public void UpdateTemplates()
        {
            foreach(IThemeControl ctl in Controls)
            {
                ctl.UpdateTemplate();
                if (ctl is IThemeContainer container)
                    container.UpdateTemplates();
            }
        }

        public override void HostInit()
        {
            foreach (IThemeControl ctl in Controls)
            {
                // Only direct children are renumbered here, without recursing, and this happens
                // before base.HostInit runs.
                ctl.ID = ID + "." + Controls.IndexOf(ctl);
            }
            base.HostInit();
        }

        NodeHost? IThemeControl.Host
        {
            get
            {
                return Host;
            }
            set
            { Host = value; }
        }

        private List<IThemeControl> controls;
    }
}
