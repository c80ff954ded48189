using System;
using System.Runtime.Serialization;
using BOSCommon.Object.Attributes;
using BOSCommon.References.Common;

namespace BOSCommon.References
{
    /// <summary>
    /// Reference to one value (or setting) of a node: the node's path and the property's name.
    /// </summary>
    [Serializable]
    [Editor("Tasks.TypeEditors.PropertySelectorTypeEditor")]
    public partial class ValueReference : ReferenceBase
    {
        private string mPropertyName;

        public ValueReference()
        {
        }

        public ValueReference(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        [SettingInfo]
        public string PropertyName
        {
            get { return mPropertyName; }
            set
            {
                mPropertyName = value;
                OnPropertyChanged("PropertyName");
            }
        }

        /// <summary>
        /// Current value of the referenced property; null when the node is not resolved. Setting
        /// it sets the node's value; nothing happens while the node is not resolved.
        /// </summary>
        public object Value
        {
            get => ReferencedHost?.GetValue(PropertyName);
            set => ReferencedHost?.SetValue(PropertyName, value);
        }

        public override string ToString()
        {
            return Empty ? "[Empty]" : base.ToString() + "." + PropertyName;
        }
    }
}
