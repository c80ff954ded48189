/*
 * Holds a read-only numeric sensor reading as a double. OnInit restores it from the host's saved
 * values, and each hub report replaces it.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Fibaro.Common;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Fibaro.Values
{
    [NodeInfo(
        DisplayName = "Multilevel Sensor",
        Icon = "Sensor.svg",
        Info = "Dimmer zwave device.",
        PreventDelete = true
    )]
    [Serializable]
    public class MultilevelSensor : ValueClass
    {
        private double value;

        public MultilevelSensor()
        {
        }

        public MultilevelSensor(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        /// <summary>
        /// Level.
        /// </summary>
        [NodeValue(DisplayName = "Value", Description = "Sensor level.", ReadOnly = true, Template = "Label")]
        public double Value
        {
            get => value;
            protected set
            {
                this.value = value;
                OnPropertyChanged(nameof(Value));
            }
        }
        protected override void OnInit()
        {
            base.OnInit();
            // Uses the current Value as the fallback for when nothing has been saved.
            Value = Host.GetSavedValue(nameof(Value), Value);
        }

        public override void UpdateValue(JToken value)
        {
            // Keeps fractions, so 21.5 stays 21.5, unlike Battery's integer conversion. A null
            // token throws before any conversion.
            Value = value.ToObject<double>();
        }
    }
}
