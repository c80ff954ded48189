using System;
using System.ComponentModel;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Obsolete;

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
            if (ReferencedHost?.NodeObject is IConvertValueName convert && mPropertyName != null)
            {
                mPropertyName = convert.ConvertValueName(mPropertyName);
            }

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
        /// Type name of the referenced value ("Namespace.Type, Assembly"); null when it is not
        /// resolved.
        /// </summary>
        public string PropertyTypeName => PropertyType == null ? null : BOSCommon.Helpers.Serialization.BosSerializer.GetTypeName(PropertyType);

        /// <summary>
        /// The value converted to the referenced value's type, so it can be written there; the
        /// value unchanged when the reference is not resolved or it does not convert.
        /// </summary>
        public object ConvertValue(object value)
        {
            Type type = PropertyType;
            if (type == null || value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            try
            {
                return BOSCommon.Helpers.Serialization.BosSerializer.ConvertValue(value, type);
            }
            catch (Exception)
            {
                return value;
            }
        }

        /// <summary>
        /// Makes the reference empty (as ClearReference).
        /// </summary>
        public void Clear()
        {
            ClearReference();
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
