using System;
using System.Runtime.Serialization;
using ObdaLio.Common.Common;
using ObdaLio.Common.Enums;

namespace ObdaLio.Common.Properties
{
    /// <summary>A number reported as a temperature; the interface sets the scale (Celsius until then).</summary>
    [Serializable]
    public class AlexaTemperatureProperty : AlexaPropertyBase
    {
        public AlexaTemperatureProperty()
        {
        }

        public AlexaTemperatureProperty(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {
        }

        public override object GetValue()
        {
            return new AlexaTemperatureValue { Value = Value == null ? 0 : Convert.ToDouble(Value), Scale = AlexaTemperatureUnits.CELSIUS.ToString() };
        }
    }
}
