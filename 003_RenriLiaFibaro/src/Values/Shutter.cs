/*
 * Represents a shutter as a node value with a position, an open/closed power flag and momentary Up
 * and Down buttons. With setter actions enabled, setting these properties posts actions through
 * HardwareInterface.WriteAsync rather than changing local state. Position and power come back
 * through UpdateValue. SetCommandAsync and SetValueAsync build the request paths and args bodies.
 */
using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BOSCommon.Node.Attributes;
using RenriLia.Fibaro.Common;
using RenriLia.Fibaro.Helpers;
using Newtonsoft.Json.Linq;

namespace RenriLia.Fibaro.Values;

[Serializable]
[NodeInfo(DisplayName = "Shutter", Icon = "Blinds.svg", Info = "Shutter zwave device.", PreventDelete = true)]
public class Shutter : ValueClass
{
    private bool mPower;
    private int mValue;
    private bool mStatusFromBasic;

    [NodeSetting(DisplayName = "Status From Basic", Category = "Status")]
    public bool StatusFromBasic
    {
        get => mStatusFromBasic;
        set
        {
            mStatusFromBasic = value;
            OnPropertyChanged("StatusFromBasic");
        }
    }

    public Shutter()
    {
    }

    public Shutter(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    [NodeValue(DisplayName = "Power", Description = "Toggle switch power.", Template = "Power")]
    public bool Power
    {
        get => mPower;
        set
        {
            if (!PropertiesSetterActionEnabled)
            {
                mPower = value;
                OnPropertyChanged("Power");
            }
            else
            {
                // Outside demo mode, an open or close action is posted first, then setValue with
                // 99 for open or 0 for close; local Power waits for a reported update.
                if (!HardwareInterface.DemoMode)
                {
                    var command = value ? "open" : "close";
                    HardwareInterface.WriteAsync($"/devices/{Id}/action/{command}", null).GetAwaiter().GetResult();

                    var level = value ? 99 : 0;
                    SetValueAsync(level).GetAwaiter().GetResult();

                    return;
                }

                mPower = value;
                OnPropertyChanged("Power");
                Host.ForcePropertyChange("Power");
            }
        }
    }


    [NodeValue(DisplayName = "Value", Description = "Current level of shades.", Template = "Shades")]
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
                // With setter actions enabled, the position is posted even in demo mode, and
                // mValue is left for UpdateValue to set.
                SetValueAsync(value).GetAwaiter().GetResult();
            }
        }
    }

    [NodeValue(DisplayName = "Up", Description = "Increase current level.", Template = "Up")]
    public bool Up
    {
        // Up always reads false and acts as a button: setting true posts open and setting false
        // posts stopLevelChange, so press and release start and stop the movement. PropertyChanged
        // is raised either way.
        get => false;
        set
        {
            if (PropertiesSetterActionEnabled)
            {
                var command = value ? "open" : "stopLevelChange";
                SetCommandAsync(command).GetAwaiter().GetResult();
            }

            OnPropertyChanged("Up");
        }
    }

    [NodeValue(DisplayName = "Down", Description = "Decrease current level.", Template = "Down")]
    public bool Down
    {
        // Like Up, but setting true posts close; release still posts stopLevelChange.
        get => false;
        set
        {
            if (PropertiesSetterActionEnabled)
            {
                var command = value ? "close" : "stopLevelChange";
                SetCommandAsync(command).GetAwaiter().GetResult();
            }

            OnPropertyChanged("Down");
        }
    }

    /// <summary>
    /// The token is not read here; this only re-raises the current Power, which UpdateValue derives
    /// from the position.
    /// </summary>
    public override void UpdatePower(JToken power) // power
    {
        Host.ForcePropertyChange("Power");
    }

    /// <summary>
    /// Any position above 0 counts as power on, e.g. 0 gives off and 50 gives on.
    /// </summary>
    public override void UpdateValue(JToken value) // value
    {
        mValue = value.ToObject<int>();
        Host.ForcePropertyChange("Value");
        mPower = mValue > 0;
        Host.ForcePropertyChange("Power");
    }

    private enum SwitchMultilevelCmd
    {
        Set = 1,
        Get = 2,
        Report = 3,
        StartLevelChange = 4,
        StopLevelChange = 5,
    }

    private enum Direction
    {
        Up = 24,
        Down = 88,
    }


    /// <summary>
    /// The body is {"args":[Id, command]}, posted to the action path named by the command.
    /// </summary>
    private async Task SetCommandAsync(string command)
    {
        var jsonBody = JObjectParser.ParseJObject([Id, command]);
        await HardwareInterface.WriteAsync($"/devices/{Id}/action/{command}", jsonBody);
    }

    private async Task SetValueAsync(int positionValue)
    {
        var jsonBody = JObjectParser.ParseJObject([positionValue]);
        await HardwareInterface.WriteAsync($"/devices/{Id}/action/setValue", jsonBody);
    }
}
