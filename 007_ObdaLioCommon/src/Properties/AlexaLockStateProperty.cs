using System;
using System.Runtime.Serialization;
using ObdaLio.Common.Common;

namespace ObdaLio.Common.Properties
{
    /// <summary>A boolean value reported as Alexa's lockState: true is "LOCKED", false "UNLOCKED".</summary>
    [Serializable]
    public class AlexaLockStateProperty : AlexaPropertyBase
    {
        public AlexaLockStateProperty()
        {
        }

        public AlexaLockStateProperty(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {
        }

        public override object GetValue()
        {
            return Value != null && Convert.ToBoolean(Value) ? "LOCKED" : "UNLOCKED";
        }
    }
}
