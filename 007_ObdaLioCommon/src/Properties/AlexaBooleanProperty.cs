using System;
using System.Runtime.Serialization;
using ObdaLio.Common.Common;

namespace ObdaLio.Common.Properties
{
    /// <summary>A true/false value (mute, doorbell press, alarm); false when there is none.</summary>
    [Serializable]
    public class AlexaBooleanProperty : AlexaPropertyBase
    {
        public AlexaBooleanProperty()
        {
        }

        public AlexaBooleanProperty(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {
        }

        public override object GetValue()
        {
            return Value != null && Convert.ToBoolean(Value);
        }
    }
}
