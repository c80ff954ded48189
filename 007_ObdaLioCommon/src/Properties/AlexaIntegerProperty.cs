using System;
using System.Runtime.Serialization;
using ObdaLio.Common.Common;

namespace ObdaLio.Common.Properties
{
    /// <summary>A whole-number value (brightness, percentage, volume, range value); 0 when there is none.</summary>
    [Serializable]
    public class AlexaIntegerProperty : AlexaPropertyBase
    {
        public AlexaIntegerProperty()
        {
        }

        public AlexaIntegerProperty(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {
        }

        public override object GetValue()
        {
            return Value == null ? 0 : Convert.ToInt32(Value);
        }
    }
}
