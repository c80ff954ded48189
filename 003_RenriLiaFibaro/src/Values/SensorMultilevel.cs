/*
 * Keeps a multilevel sensor's level as a read-only double, restoring it from the host's saved
 * values at initialization and replacing it whenever a new JSON reading arrives, then reporting
 * each change to the host.
 */
using BOSCommon.Node.Attributes;

using RenriLia.Fibaro.Common;

using Newtonsoft.Json.Linq;

using System;
using System.Runtime.Serialization;

namespace RenriLia.Fibaro.Values
{
    /// <summary>
    /// Multilevel sensor Zwave device value class.
    /// </summary>
    [NodeInfo(DisplayName = "Multilevel Sensor", Icon = "RenriLia.Fibaro.Icons.Sensor.svg", Info = "Dimmer zwave device.", PreventDelete = true)]
    [Serializable]
    internal class SensorMultilevel : ValueClass
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public SensorMultilevel() : base() { }
        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        public SensorMultilevel(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }
        /// <summary>
        /// Sensor level.
        /// </summary>
        [NodeValue(DisplayName = "Value", Description = "Sensor level.", ReadOnly = true, Template = "Label")]
        public double Value { get; private set; }
        protected override void OnInit()
        {
            base.OnInit();
            // The current Value, still zero on first initialization, is passed alongside the
            // "Value" key.
            Value = (double)Host.GetSavedValue("Value", Value);
        }
        public override void UpdateValue(JToken value)
        {
            // ToObject converts a JSON number such as 21.5 straight to the double.
            Value = value.ToObject<double>();
            // Uses the same "Value" key that OnInit reads back.
            Host.PropertyChanged("Value", Value);
        }
    }
}
