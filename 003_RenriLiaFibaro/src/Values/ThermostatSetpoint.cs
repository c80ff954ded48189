/*
 * Represents a temperature setpoint node value in degrees Celsius. With setter actions enabled,
 * setting Value posts setTargetLevel with the new value as its only arg and does not change
 * mValue. The stored value changes only through UpdateValue or while setter actions are disabled,
 * and OnInit restores the saved value.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.Fibaro.Common;
using Newtonsoft.Json.Linq;
using RenriLia.Fibaro.Helpers;

namespace RenriLia.Fibaro.Values;

[Serializable]
[NodeInfo(DisplayName = "Thermostat Setpoint", Icon = "Thermostat.svg", Info = "Thermostat Setpoint", PreventDelete =true)]
internal class ThermostatSetpoint : ValueClass
{
    private double mValue;

    /// <summary>
    /// Only stores the flag in mPollOnSent, which is declared further down, and raises
    /// PropertyChanged.
    /// </summary>
    [NodeSetting(DisplayName = "Poll On Sent", Description = "Polls the device everytime a command is sent. It may increase response times and cause the network to become less responsive.")]
    public bool PollOnSent
    {
        get => mPollOnSent;
        set
        {
            mPollOnSent = value;
            OnPropertyChanged("PollOnSent");
        }
    }


    // konstruktors pamata klasei
    public ThermostatSetpoint()
    {
    }

    public ThermostatSetpoint(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    [NodeValue(DisplayName = "Value", Description = "Setpoint value.", Template = "Temperature Setpoint [°C]", Unit = "°C")]
    public double Value
    {
        get => mValue;
        set
        {
            if (!PropertiesSetterActionEnabled)
            {
                mValue = value;
                OnPropertyChanged("Value");
            }
            else
            {
                // There is no demo-mode branch: the write is posted whenever setter actions are
                // enabled, e.g. 21.5 posts {"args":[21.5]}.
                var jsonBody = JObjectParser.ParseJObject([value]);
                HardwareInterface.WriteAsync($"/devices/{Id}/action/setTargetLevel", jsonBody).GetAwaiter().GetResult();
            }
        }
    }


    private bool mPollOnSent;

    protected override void OnInit()
    {
        base.OnInit();
        mValue = (double)Host.GetSavedValue("Value", mValue);
    }

    public override void UpdateValue(JToken value) // value
    {
        // Reported values are read as double, so both 22 and 22.5 are accepted; the field is set
        // without posting a command.
        mValue = value.ToObject<double>();
        Host.ForcePropertyChange("Value");
    }
}
