/*
 * Abstract control bound to a list of theme object references instead of just one. OnCreate runs
 * base setup and then starts with an empty list. Each assignment of CMObjects raises a change
 * notification. The settings attribute names an editor type for picking the objects. EditObject
 * does nothing here, so only subclasses that override it react to a node host.
 */
using System.Runtime.Serialization;


using BOSCommon.Object.Attributes;
using BOSCommon.Node;

using System.Collections.Generic;
using TelvaZo.References;
using BOSCommon.Node.Common;

namespace TelvaZo.Common
{
    public abstract class MultipleObjectControl : ControlBase
    {
        protected MultipleObjectControl()
        { 
        }

        protected MultipleObjectControl(SerializationInfo? info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            CMObjects = new List<ThemeObjectReference>();
        }

        [SettingInfo(DisplayName = "Objects", Category = "General", Description = "Displayed data logger objects.",
          Editor = "Tasks.Config.DataLoggerEditors.DataLoggerObjectNamesTypeEditor", OldSerName = "CMObjectNames")]
        public List<ThemeObjectReference> CMObjects
        {
            get
            {
                return cmObjects;
            }
            set
            {
                cmObjects = value;
                OnPropertyChanged("CMObjects");
            }

        }

        public virtual void EditObject(NodeHost host)
        {

        }

        private List<ThemeObjectReference> cmObjects;
    }
}
