/*
 * Holds a read-only alarm flag for a device, set from hub data by UpdateValue.
 */
using System;
using BOSCommon.Node.Attributes;
using RenriLia.Fibaro.Common;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Fibaro.Values
{
    [NodeInfo(
        DisplayName = "Alarm",
        Icon = "Sensor.svg",
        Info = "Alarm",
        PreventDelete = true
    )]
    [Serializable]
    public class Alarm : ValueClass
    {
        private bool value;

        public Alarm()
        {
        }

        public Alarm(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        /// <summary>
        /// Event value.
        /// </summary>
        [NodeValue(DisplayName = "Value", Description = "", ReadOnly = true)]
        public bool Value
        {
            get => this.value;
            set
            {
                this.value = value;
                OnPropertyChanged(nameof(Value));
            }
        }

        public override void UpdateValue(JToken value)
        {
            // The alarm is raised only when the token's text is exactly "2"; other text such as
            // "0", "1" or "true" clears it. A null token throws.
            var valueBool = value.ToString() == "2";
            Value = valueBool;
        }
    }
}
