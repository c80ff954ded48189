/*
 * Holds one schedule: an enabled flag, its time events and the commands they trigger.
 * ConvertValues pairs each time event with every command whose DisplayName equals the event's
 * TaskName. For CustomValue commands it rewrites the event's loosely typed Value into the property
 * type of the command's reference, so it needs those references to have resolved their types.
 * ScheduleCommandNameAndType is a plain holder of a name, a type string and a default value.
 */
using System;
using System.Collections.Generic;
using BOSCommon.ValueTypes;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Object;
using BOSCommon.Object.Attributes;

namespace RenriLia.Tasks.Common.Schedule
{
  [Serializable]
  public class ScheduleParameters : HostObject
  {
    private bool enabled;
    private List<ScheduleTimeEvent> scheduleTimeEvents;
    private List<ScheduleCommandBase> scheduleCommands;

    public ScheduleParameters()
      : base()
    {
      Enabled = true;
      ScheduleTimeEvents = new List<ScheduleTimeEvent>();
      ScheduleCommands =new List<ScheduleCommandBase>();
    }

    public ScheduleParameters(SerializationInfo info, StreamingContext contex)
      : base(info, contex)
    {
    }


    [SettingInfo(FodyInclude = true)]
    public bool Enabled {
      get
      {
        return this.enabled;
      }
      set
      {
        this.enabled = value;
        this.OnPropertyChanged(nameof (Enabled));
      }
    }
    [SettingInfo(FodyInclude = true)]
    public List<ScheduleTimeEvent> ScheduleTimeEvents {
      get
      {
        return this.scheduleTimeEvents;
      }
      set
      {
        this.scheduleTimeEvents = value;
        this.OnPropertyChanged(nameof (ScheduleTimeEvents));
      }
    }
    [SettingInfo(FodyInclude = true)]
    public List<ScheduleCommandBase> ScheduleCommands {
      get
      {
        return this.scheduleCommands;
      }
      set
      {
        this.scheduleCommands = value;
        this.OnPropertyChanged(nameof (ScheduleCommands));
      }
    }

    public void ConvertValues()
    {
      foreach (var timeEvent in ScheduleTimeEvents)
      {
        foreach (var command in ScheduleCommands)
        {
          // Matching is by name, so every command with that name is applied to the event in turn.
          if (timeEvent.TaskName == command.DisplayName)
          {
            if (command is CustomValue customValue)
            {
              // Only BOSEnum and Color are rebuilt from a JObject; any other JObject value is left
              // as it is.
              if (timeEvent.Value is JObject jsonValueData)
              {
                if (customValue.Reference.PropertyType == typeof(BOSEnum))
                {
                  // The status values come from the reference's current value and only Mode comes
                  // from the JSON. For example, a JSON value with Mode 2 yields an enum with the
                  // current status values and mode 2.
                  var statusValues = ((BOSEnum)customValue.Reference.Value).StatusValues;

                  var value = new BOSEnum { StatusValues = statusValues, Mode = (int)jsonValueData["Mode"] };
                  timeEvent.Value = value;
                }
                else if(customValue.Reference.PropertyType?.Name == nameof(BOSCommon.Drawing.Color))
                {
                  var value = ((JObject)timeEvent.Value).ToObject<BOSCommon.Drawing.Color>();
                  timeEvent.Value = value;

                }
              }
              else if (customValue.Reference.PropertyType != null)
              {
                try
                {
                  // Nullable types are unwrapped because Convert.ChangeType cannot target
                  // Nullable<T>. For an int? property, a stored long 5 becomes int 5.
                  Type objType = Nullable.GetUnderlyingType(customValue.Reference.PropertyType) ?? customValue.Reference.PropertyType;
                  timeEvent.Value = Convert.ChangeType(timeEvent.Value, objType);
                }
                catch (Exception)
                {
                  // A value that cannot be converted falls back to a new instance of the property
                  // type. For example, "abc" for an int property becomes 0.
                  timeEvent.Value = Activator.CreateInstance(customValue.Reference.PropertyType);
                }

              }
            }
          }
        }
      }
    }
  }

  public class ScheduleCommandNameAndType
  {
    public string Name { get; set; }
    public string Type { get; set; }

    public object DefaultValue { get; set; }

    public ScheduleCommandNameAndType()
      : base()
    {
    }
  }

}
