using System;
using System.ComponentModel;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

namespace BOSCommon.References
{
    public partial class ValueReference
    {
        [NonSerialized]
        private NodeValueData mValueData;

        [NonSerialized]
        private ObjectPropertyChangedDelegate mValueChanged;

        [NonSerialized]
        private INotifyPropertyChanged mWatchedNode;

        /// <summary>
        /// Raised when the referenced value changes on its node (node path, value name, new value).
        /// Handlers may be added before the reference is resolved; they are heard once it is.
        /// </summary>
        public new event ObjectPropertyChangedDelegate PropertyChanged
        {
            add
            {
                mValueChanged += value;
                WatchReferencedNode();
            }
            remove
            {
                mValueChanged -= value;
                if (mValueChanged == null)
                {
                    UnwatchReferencedNode();
                }
            }
        }

        /// <summary>
        /// Description of the referenced value (its attribute, template, unit); read from the
        /// referenced node unless one was set.
        /// </summary>
        public NodeValueData ValueData
        {
            get { return mValueData ?? ReferencedHost?.GetValueData(PropertyName); }
            set { mValueData = value; }
        }

        /// <summary>
        /// Declared type of the referenced value; null when it is not resolved.
        /// </summary>
        public Type PropertyType => ReferencedHost?.GetValueType(PropertyName);

        protected override void OnInit()
        {
            base.OnInit();
            if (mValueChanged != null)
            {
                WatchReferencedNode();
            }
        }

        private void WatchReferencedNode()
        {
            INotifyPropertyChanged node = ReferencedHost?.NodeObject;
            if (ReferenceEquals(node, mWatchedNode))
            {
                return;
            }
            UnwatchReferencedNode();
            if (node != null)
            {
                node.PropertyChanged += OnReferencedNodePropertyChanged;
                mWatchedNode = node;
            }
        }

        private void UnwatchReferencedNode()
        {
            if (mWatchedNode != null)
            {
                mWatchedNode.PropertyChanged -= OnReferencedNodePropertyChanged;
                mWatchedNode = null;
            }
        }

        private void OnReferencedNodePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == PropertyName && ReferencedHost != null)
            {
                mValueChanged?.Invoke(ReferencedHost.Path, PropertyName, ReferencedHost.GetValue(PropertyName));
            }
        }

        /// <summary>
        /// Makes the reference empty.
        /// </summary>
        public void ClearReference()
        {
            ObjectName = string.Empty;
            PropertyName = null;
            ReferencedHost = null;
            mValueData = null;
            UnwatchReferencedNode();
        }
    }
}
