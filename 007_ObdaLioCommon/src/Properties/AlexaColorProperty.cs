using System;
using System.Runtime.Serialization;
using ObdaLio.Common.Common;
using BOSCommon.Drawing;
using ObdaLio.Helpers;

namespace ObdaLio.Common.Properties
{
    /// <summary>A colour value reported as hue, saturation and brightness.</summary>
    [Serializable]
    public class AlexaColorProperty : AlexaPropertyBase
    {
        public AlexaColorProperty()
        {
        }

        public AlexaColorProperty(SerializationInfo info, StreamingContext contex) : base(info, contex)
        {
        }

        public override object GetValue()
        {
            return RGBColor.ToHsb(Value as Color);
        }
    }
}
