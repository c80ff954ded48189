using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

namespace Bridges.Tests
{
    /// <summary>
    /// A boolean variable the voice assistants switch (stands for a variable node of the tasks
    /// part): one value.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName = "Boolean variable")]
    public class BridgeVariable : NodeBase
    {
        private bool mValue;

        public BridgeVariable()
        {
        }

        public BridgeVariable(SerializationInfo info, StreamingContext context) : base(info, context)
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
