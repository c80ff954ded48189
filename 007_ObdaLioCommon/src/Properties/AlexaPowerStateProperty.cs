using System;
using System.Runtime.Serialization;
using ObdaLio.Common.Common;
using ObdaLio.Common.Constants;

namespace ObdaLio.Common.Properties
{
    /// <summary>A boolean value reported as Alexa's powerState: "ON" or "OFF".</summary>
    [Serializable]
    public class AlexaPowerStateProperty : AlexaPropertyBase
    {
        public AlexaPowerStateProperty()
        {
        }

        public AlexaPowerStateProperty(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {
        }

        public override object GetValue()
        {
            return Value != null && Convert.ToBoolean(Value) ? AlexaPowerControllerConstants.On : AlexaPowerControllerConstants.Off;
        }
    }
}
