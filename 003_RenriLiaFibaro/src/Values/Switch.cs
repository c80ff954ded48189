/*
 * Represents an on/off switch node value with a read-only power reading. With setter actions
 * enabled outside demo mode, setting Value posts turnOn or turnOff and leaves mValue for
 * UpdateValue to change; otherwise the field is set directly. UpdateValue parses the reported
 * state, and UpdatePower stores the power reading.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.Fibaro.Common;
using RenriLia.Fibaro.Helpers;
using Newtonsoft.Json.Linq;

namespace RenriLia.Fibaro.Values;

[Serializable]
[NodeInfo(DisplayName = "Binary Switch", Icon = "Switch.svg", Info = "Switch zwave device.", PreventDelete = true)]
public class Switch : ValueClass
{
    private bool mValue;


    // konstruktors pamata klasei
    public Switch()
    {
    }

    public Switch(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }


    [NodeValue(DisplayName = "Value", Description = "", Template = "Enabled")]
    public bool Value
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
                if (!HardwareInterface.DemoMode)
                {
                    // The command appears both in the path and, together with the device Id, in
                    // the args body.
                    var command = value ? "turnOn" : "turnOff";
                    var path = $"/devices/{Id}/action/{command}";
                    var jsonBody = JObjectParser.ParseJObject([Id, command]);
                    HardwareInterface.WriteAsync(path, jsonBody).GetAwaiter().GetResult();

                    return;
                }

                mValue = value;
                OnPropertyChanged("Value");
                Host.ForcePropertyChange("Value");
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
    /// Only Value is restored from saved state; Power keeps its default until a power change
    /// arrives.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();
        mValue = (bool)Host.GetSavedValue("Value", mValue);
    }

    public override void UpdatePower(JToken power) // power
    {
        Power = power.ToObject<double>();
    }

    /// <summary>
    /// Reads "false" in any casing, or "0", as off and every other string as on, e.g. "true", "1"
    /// or "255". The field is set directly, so no command is sent.
    /// </summary>
    public override void UpdateValue(JToken value) // value
    {
        var stringValue = value.ToString();
        if (stringValue.ToUpper() == "FALSE" || stringValue == "0")
        {
            mValue = false;
        }
        else
        {
            mValue = true;
        }

        Host.ForcePropertyChange("Value");
    }
}
