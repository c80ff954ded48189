/*
 * Holds a read-only true/false sensor state, shown as a motion sensor and set from hub data by
 * UpdateValue.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Fibaro.Common;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Fibaro.Values
{
    [NodeInfo(
        DisplayName = "Motion Sensor",
        Icon = "Sensor.svg",
        Info = "Motion Sensor",
        PreventDelete = true
    )]
    [Serializable]
    public class BinarySensor : ValueClass
    {
        /// <summary>
        /// Written only through Value, whose setter raises a change on every update, even when the
        /// state stays the same.
        /// </summary>
        private bool value;

        public BinarySensor()
        {
        }

        public BinarySensor(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        /// <summary>
        /// Event value.
        /// </summary>
        [NodeValue(DisplayName = "Value", Description = "Event type", ReadOnly = true)]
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
            // Only the text "true", in any letter case, sets the value; "1" or any other token clears it.
            var valueBool = string.Equals(value.ToString(), "true", StringComparison.OrdinalIgnoreCase);
            Value = valueBool;
        }
    }
}
