using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using BOSCommon.Node.Common;
using BOSCommon.Object;

namespace BOSCommon.Node.Object
{
    /// <summary>
    /// A settings object that lives in the node tree: it knows the NodeHost it belongs to and the
    /// object holding it, and is initialised with them.
    /// </summary>
    [Serializable]
    public class HostObject : GenericObject
    {
        [NonSerialized]
        private NodeHost mHost;

        [NonSerialized]
        private HostObject mParent;

        public HostObject()
        {
        }

        public HostObject(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>The node this object belongs to; null until Init.</summary>
        public NodeHost Host
        {
            get { return mHost; }
        }

        /// <summary>The object holding this one (null for a node object or a top-level setting).</summary>
        public HostObject Parent
        {
            get { return mParent; }
        }

        /// <summary>
        /// Attaches the object to its node and holder, initialises the HostObjects held in its
        /// settings, then runs OnInit.
        /// </summary>
        public virtual void Init(NodeHost host, HostObject parent)
        {
            mHost = host;
            mParent = parent;
            InitChildren();
            OnInit();
        }

        /// <summary>Attaches the object to its node without running OnInit (used while the tree is built).</summary>
        internal void SetHost(NodeHost host)
        {
            mHost = host;
        }

        /// <summary>Runs OnInit again with the current host, e.g. after the files behind a node changed.</summary>
        public void HostInit()
        {
            OnInit();
        }

        /// <summary>Called when the object is attached to its node.</summary>
        protected virtual void OnInit()
        {
        }

        /// <summary>Inits the HostObjects (and lists of them) held in this object's stored settings.</summary>
        protected virtual void InitChildren()
        {
            foreach (PropertyInfo property in GetSettingProperties(GetType()).Where(p => p.CanRead && p.CanWrite))
            {
                InitValue(property.GetValue(this, null));
            }
        }

        /// <summary>Inits a setting value that is a HostObject or a list of them.</summary>
        protected void InitValue(object value)
        {
            if (value is HostObject hostObject && !ReferenceEquals(hostObject, this))
            {
                hostObject.Init(mHost, this);
            }
            else if (value is System.Collections.IEnumerable list && !(value is string))
            {
                foreach (object item in list)
                {
                    if (item is HostObject child)
                    {
                        child.Init(mHost, this);
                    }
                }
            }
        }
    }
}
