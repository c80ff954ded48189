/*
 * Reads the stored value with Convert.ToBoolean, so a bool, a number or a "true"/"false" string
 * all work.
 */
using System;
using System.Runtime.Serialization;
using ObdaLio.Common.Common;

namespace ObdaLio.Common.Properties
{
    /// <summary>A boolean value reported as an event detection state: "DETECTED" or "NOT_DETECTED".</summary>
    [Serializable]
    public class AlexaEventDetectionProperty : AlexaPropertyBase
    {
        public AlexaEventDetectionProperty()
        {
        }

        public AlexaEventDetectionProperty(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {
        }

        public override object GetValue()
        {
            // A null value gives NOT_DETECTED without calling Convert; any other string throws.
            return Value != null && Convert.ToBoolean(Value) ? "DETECTED" : "NOT_DETECTED";
        }
    }
}
