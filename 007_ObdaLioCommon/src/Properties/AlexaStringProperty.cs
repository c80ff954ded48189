using System;
using System.Runtime.Serialization;
using ObdaLio.Common.Common;

namespace ObdaLio.Common.Properties
{
    /// <summary>A value reported as its text (an enum value as the text of its selected state).</summary>
    [Serializable]
    public class AlexaStringProperty : AlexaPropertyBase
    {
        public AlexaStringProperty()
        {
        }

        public AlexaStringProperty(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {
        }

        public override object GetValue()
        {
            return Value?.ToString() ?? string.Empty;
        }
    }
}
