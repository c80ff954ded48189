/*
 * Controls a thermostat through two properties: Power switches its mode between Heat and Off, and
 * Value sets the heating setpoint. When setter actions are on, both properties send commands to
 * the hub and leave their fields unchanged. The fields change only when setter actions are off,
 * or, for Power only, in demo mode.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Fibaro.Common;
using RenriLia.Fibaro.Helpers;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.Serialization;

namespace RenriLia.Fibaro.Values
{
    [NodeInfo(
        DisplayName = "Hvac",
        Icon = "Thermostat.svg",
        Info = "Hvac zwave device.",
        PreventDelete = true
    )]
    [Serializable]
    public class Hvac : ValueClass
    {
        public Hvac()
        {
        }

        public Hvac(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        private bool mPower = false;
        /// <summary>
        /// Status.
        /// </summary>
        [NodeValue(DisplayName = "Power", Description = "Toggle switch power.", Template = "Power")]
        public bool Power
        {
            get => mPower;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mPower = value;
                    OnPropertyChanged(nameof(Power));
                }
                else
                {
                    if (!HardwareInterface.DemoMode)
                    {
                        // True sends mode "Heat" and false sends "Off"; this property can choose
                        // no other mode.
                        var state = value ? "Heat" : "Off";
                        JObject bodyJson = JObjectParser.ParseJObject(
            new object[] {
                        state
            });

                        // Blocks until the hub call completes; mPower is not updated in this
                        // branch.
                        HardwareInterface.WriteAsync($"/devices/{Id}/action/setThermostatMode", bodyJson).GetAwaiter().GetResult();
                    }
                    else
                    {
                        mPower = value;
                        OnPropertyChanged(nameof(Power));
                        Host.ForcePropertyChange(nameof(Power));
                    }
                }
            }
        }

        private int mValue = 0;
        /// <summary>
        /// Value.
        /// </summary>
        [NodeValue(DisplayName = "Value", Description = "Current heating setpoint.", Template = "ThermostateSetpoint")]
        public int Value
        {
            get => mValue;
            set
            {
                if (!PropertiesSetterActionEnabled)
                {
                    mValue = value;
                    OnPropertyChanged(nameof(Value));
                }
                else
                {
                    // This branch has no demo-mode check, unlike Power, so the setpoint is written
                    // to the hub in demo mode as well, and mValue stays as it was.
                    JObject bodyJson = JObjectParser.ParseJObject(
            new object[] {
                        value
            });

                    // The integer is sent as given, without a range check, so a negative value
                    // reaches the hub unchanged.
                    HardwareInterface.WriteAsync($"/devices/{Id}/action/setHeatingThermostatSetpoint", bodyJson).GetAwaiter().GetResult();
                }
            }
        }
    }
}
