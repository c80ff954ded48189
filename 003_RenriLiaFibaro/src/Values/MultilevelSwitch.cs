/*
 * Represents a dimmer level as a node value. Writes go to the controller, and reads come back
 * through UpdateValue and UpdatePower. With setter actions enabled outside demo mode, setting
 * Value or TogglePower posts a setValue or turnOn/turnOff action and leaves local state unchanged
 * until an update arrives. In demo mode, or with setter actions disabled, the fields are set
 * directly. UpdateValue stores the level and derives TogglePower from it.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.Fibaro.Common;
using RenriLia.Fibaro.Helpers;
using Newtonsoft.Json.Linq;

namespace RenriLia.Fibaro.Values;

[Serializable]
[NodeInfo(DisplayName = "Multilevel Switch", Icon = "Dimmer.svg", Info = "Dimmer zwave device.", PreventDelete = true)]
public class MultilevelSwitch : ValueClass
{
    private int mValue;
    private bool mTogglePower;


    // konstruktors pamata klasei
    public MultilevelSwitch()
    {
    }

    public MultilevelSwitch(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }


    [NodeValue(DisplayName = "Power Level", Description = "Current level of a multilevel switch.", Template = "Dimmer")]
    public int Value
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
                // Outside demo mode the level is only sent; mValue changes when the controller
                // reports back through UpdateValue. Setting 40 posts {"args":[40]} to
                // /devices/{Id}/action/setValue.
                if (!HardwareInterface.DemoMode)
                {
                    var jsonBody = JObjectParser.ParseJObject([value]);
                    HardwareInterface.WriteAsync($"/devices/{Id}/action/setValue", jsonBody).GetAwaiter().GetResult();
                    return;
                }

                mValue = value;
                OnPropertyChanged("Value");
                Host.ForcePropertyChange("Value");
            }
        }
    }

    [NodeValue(DisplayName = "Toggle Power", Description = "Toggle switch power.")]
    public bool TogglePower
    {
        get => mTogglePower;
        set
        {
            if (!PropertiesSetterActionEnabled)
            {
                mTogglePower = value;
                OnPropertyChanged("TogglePower");
            }
            else
            {
                if (!HardwareInterface.DemoMode)
                {
                    // true sends turnOn and false sends turnOff, with the device Id and the
                    // command as args.
                    var command = value ? "turnOn" : "turnOff";
                    var jsonBody = JObjectParser.ParseJObject([Id, command]);
                    HardwareInterface.WriteAsync($"/devices/{Id}/action/{command}", jsonBody).GetAwaiter().GetResult();

                    return;
                }

                mTogglePower = value;
                OnPropertyChanged("TogglePower");
                Host.ForcePropertyChange("Power");
            }
        }
    }

    private double mPower;

    [NodeValue(DisplayName = "Power", Description = "", ReadOnly = true, Template = "Label")]
    public double Power
    {
        get => mPower;
        set
        {
            mPower = value;
            OnPropertyChanged("Power");
        }
    }

    /// <summary>
    /// Saved values go to the field or to the plain Power setter, so restoring state never posts a
    /// command.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();
        mValue = (int)Host.GetSavedValue("Value", Value);
        Power = (double)Host.GetSavedValue("Power", Power);
    }

    public override void UpdatePower(JToken power) // power
    {
        Power = power.ToObject<double>();
    }

    /// <summary>
    /// The toggle is derived from the level: 0 gives off, and any positive level such as 35 gives
    /// on. Fields are set directly and pushed with ForcePropertyChange, so no command is sent back.
    /// </summary>
    public override void UpdateValue(JToken value) // value
    {
        mValue = value.ToObject<int>();
        Host.ForcePropertyChange("Value");
        mTogglePower = mValue > 0;
        Host.ForcePropertyChange("TogglePower");
    }
}
