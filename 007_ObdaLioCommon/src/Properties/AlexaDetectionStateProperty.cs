using System;
using System.Runtime.Serialization;
using ObdaLio.Common.Common;

namespace ObdaLio.Common.Properties
{
    /// <summary>A boolean value reported as a sensor's detectionState: "DETECTED" or "NOT_DETECTED".</summary>
    [Serializable]
    public class AlexaDetectionStateProperty : AlexaPropertyBase
    {
        public AlexaDetectionStateProperty()
        {
        }

        public AlexaDetectionStateProperty(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {
        }

        public override object GetValue()
        {
            return Value != null && Convert.ToBoolean(Value) ? "DETECTED" : "NOT_DETECTED";
        }
    }
}
