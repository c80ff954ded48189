using System;
using System.Runtime.Serialization;
using ObdaLio.Common.Common;
using ObdaLio.Common.Enums;

namespace ObdaLio.Common.Properties
{
    /// <summary>A boolean value reported as the endpoint's connectivity: true is OK, false UNREACHABLE.</summary>
    [Serializable]
    public class AlexaConnectivityProperty : AlexaPropertyBase
    {
        public AlexaConnectivityProperty()
        {
        }

        public AlexaConnectivityProperty(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {
        }

        public override object GetValue()
        {
            bool ok = Value != null && Convert.ToBoolean(Value);
            return new AlexaValue { Value = (ok ? AlexaConnectivityEnum.OK : AlexaConnectivityEnum.UNREACHABLE).ToString() };
        }
    }
}
