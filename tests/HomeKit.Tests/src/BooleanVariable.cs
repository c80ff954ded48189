using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

namespace HomeKit.Tests
{
    /// <summary>
    /// A boolean variable for the accessory to switch (stands for a variable node of the tasks
    /// part): one stored value.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Boolean variable")]
    public class BooleanVariable : NodeBase
    {
        private bool mValue;

        public BooleanVariable()
        {
        }

        public BooleanVariable(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        [NodeValue(DisplayName = "Value")]
        public bool Value
        {
            get { return mValue; }
            set
            {
                mValue = value;
                OnPropertyChanged(nameof(Value));
            }
        }
    }
}
