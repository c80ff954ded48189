/*
 * Holds a device's battery level as a read-only integer. OnInit restores the last saved level from
 * the host, and UpdateValue replaces it with each number the hub reports.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Fibaro.Common;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Fibaro.Values
{

    [NodeInfo(
        DisplayName = "Battery",
        Icon = "Battery.svg",
        Info = "Battery indicator.",
        PreventDelete = true
    )]
    [Serializable]
    public class Battery : ValueClass
    {
        private int value;

        public Battery()
        {
        }

        public Battery(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        /// <summary>
        /// Battery level.
        /// </summary>
        [NodeValue(DisplayName = "Value", Description = "Battery level.", ReadOnly = true, Template = "Battery [%]")]
        public int Value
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
            // Passes the current Value as the fallback for when nothing has been saved yet.
            Value = Host.GetSavedValue(nameof(Value), Value);
        }

        public override void UpdateValue(JToken value)
        {
            // A token of 85 or "85" gives 85; text that is not a number makes the conversion
            // throw.
            Value = value.ToObject<int>();
        }
    }
}
