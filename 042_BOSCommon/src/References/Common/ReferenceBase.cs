using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.Object.Attributes;

namespace BOSCommon.References.Common
{
    /// <summary>
    /// A setting that points at another node by its path (ObjectName). On init the path is
    /// resolved from the main node into ReferencedHost.
    /// </summary>
    [Serializable]
    public abstract partial class ReferenceBase : HostObject
    {
        private string mObjectName;

        protected ReferenceBase()
        {
            ObjectName = string.Empty;
        }

        protected ReferenceBase(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        /// <summary>Path of the referenced node; empty for no reference.</summary>
        [SettingInfo]
        public string ObjectName
        {
            get { return mObjectName; }
            set
            {
                mObjectName = value;
                OnPropertyChanged("ObjectName");
            }
        }

        /// <summary>The referenced node, once resolved; null when empty or not found.</summary>
        [NonSerialized]
        private NodeHost mReferencedHost;
        public NodeHost ReferencedHost
        {
            get { return mReferencedHost; }
            set { mReferencedHost = value; }
        }

        /// <summary>Nothing is referenced.</summary>
        public bool Empty => string.IsNullOrEmpty(ObjectName);

        /// <summary>A path is set, but no node answers it.</summary>
        public bool Error => !Empty && ReferencedHost == null;

        public bool IsEmpty()
        {
            return Empty;
        }

        protected override void OnInit()
        {
            base.OnInit();
            ReferencedHost = Empty ? null : Host?.MainNode?.GetNode(TargetPath);
        }

        /// <summary>Tree path of the referenced node; ObjectName unless a reference stores it shortened.</summary>
        protected virtual string TargetPath => ObjectName;

        /// <summary>Called when the referenced node is removed from the tree.</summary>
        public virtual void TargetRemoved()
        {
            ReferencedHost = null;
        }

        /// <summary>Text shown in the configurator's info column.</summary>
        public virtual string ToInfoString()
        {
            return ReferencedHost?.Path ?? (Empty ? "" : "[Error]");
        }

        public override string ToString()
        {
            if (Empty)
                return "[Empty]";

            return Error ? "[Error]" + ObjectName : ObjectName;
        }
    }
}
