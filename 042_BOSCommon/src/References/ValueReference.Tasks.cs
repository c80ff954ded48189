using System;
using BOSCommon.Node.Attributes;

namespace BOSCommon.References
{
    public partial class ValueReference
    {
        [NonSerialized]
        private NodeValueData mValueData;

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

        /// <summary>
        /// Makes the reference empty.
        /// </summary>
        public void ClearReference()
        {
            ObjectName = string.Empty;
            PropertyName = null;
            ReferencedHost = null;
            mValueData = null;
        }
    }
}
