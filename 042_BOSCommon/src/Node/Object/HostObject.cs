using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BOSCommon.Node.Common;
using BOSCommon.Object;

namespace BOSCommon.Node.Object
{
    /// <summary>
    /// A settings object that lives in the node tree: it knows the NodeHost it belongs to and the
    /// object holding it, and is initialised, started and stopped with its node.
    /// </summary>
    [Serializable]
    public class HostObject : GenericObject
    {
        [NonSerialized]
        private NodeHost mHost;

        [NonSerialized]
        private HostObject mParent;

        /// <summary>
        /// A new object. One that is not a node gets its OnCreate here (a node gets it when it is
        /// added to the tree): programs, scenes and theme controls set their lists and defaults there.
        /// </summary>
        public HostObject()
        {
            if (!(this is NodeBase))
            {
                Initialize();
            }
        }

        public HostObject(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// The node this object belongs to; null until Init. Theme controls set it themselves
        /// after they were read back from a client (it is not serialized).
        /// </summary>
        public NodeHost Host
        {
            get { return mHost; }
            set { mHost = value; }
        }

        /// <summary>The object holding this one (null for a node object or a top-level setting).</summary>
        public HostObject Parent
        {
            get { return mParent; }
        }

        /// <summary>The top of the holder chain: the node object a tree of controls hangs under (a panel).</summary>
        public HostObject Root
        {
            get
            {
                HostObject root = this;
                while (root.Parent != null)
                {
                    root = root.Parent;
                }

                return root;
            }
        }

        /// <summary>Attaches a top-level object (a setting of the node, no holder) to the node; see Init(host, parent).</summary>
        public void Init(NodeHost host)
        {
            Init(host, null);
        }

        /// <summary>
        /// Attaches the object to its node and holder, initialises the HostObjects held in its
        /// settings, then runs HostInit.
        /// </summary>
        public virtual void Init(NodeHost host, HostObject parent)
        {
            mHost = host;
            mParent = parent;
            InitChildren();
            HostInit();
        }

        /// <summary>Attaches the object to its node without running OnInit (used while the tree is built).</summary>
        internal void SetHost(NodeHost host)
        {
            mHost = host;
        }

        /// <summary>
        /// Runs OnInit with the current host: at Init, and again e.g. after the files behind a node
        /// changed. Holders override it to number their controls first.
        /// </summary>
        public virtual void HostInit()
        {
            OnInit();
        }

        /// <summary>Called when the object is attached to its node.</summary>
        protected virtual void OnInit()
        {
        }

        /// <summary>Starts the HostObjects held in this object's settings, then this one (OnStartAsync).</summary>
        public async Task HostStartAsync()
        {
            foreach (HostObject child in ChildObjects().ToList())
            {
                await child.HostStartAsync();
            }

            await OnStartAsync();
        }

        /// <summary>Stops this object (OnStopAsync), then the HostObjects held in its settings.</summary>
        public async Task HostStopAsync()
        {
            await OnStopAsync();
            foreach (HostObject child in ChildObjects().ToList())
            {
                await child.HostStopAsync();
            }
        }

        /// <summary>Passes an abort down to the HostObjects held in this object's settings.</summary>
        public void HostAbort()
        {
            foreach (HostObject child in ChildObjects().ToList())
            {
                child.HostAbort();
            }
        }

        /// <summary>Called when the node holding the object starts, after the objects in its settings started.</summary>
        protected virtual Task OnStartAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>Called when the node holding the object stops, before the objects in its settings stop.</summary>
        protected virtual Task OnStopAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>Inits the HostObjects (and lists of them) held in this object's stored settings.</summary>
        protected virtual void InitChildren()
        {
            foreach (HostObject child in ChildObjects().ToList())
            {
                child.Init(mHost, this);
            }
        }

        /// <summary>The HostObjects held in this object's stored settings, also those in lists.</summary>
        protected IEnumerable<HostObject> ChildObjects()
        {
            foreach (PropertyInfo property in GetSettingProperties(GetType()).Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0))
            {
                object value = property.GetValue(this, null);
                if (value is HostObject hostObject)
                {
                    if (!ReferenceEquals(hostObject, this))
                    {
                        yield return hostObject;
                    }
                }
                else if (value is IEnumerable list && !(value is string))
                {
                    foreach (object item in list)
                    {
                        if (item is HostObject child)
                        {
                            yield return child;
                        }
                    }
                }
            }
        }
    }
}
