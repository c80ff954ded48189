/*
 * Abstract base for schedule commands: each command supplies an ObjectType and an Execute action
 * and shares a translatable DisplayName. DisplayName starts as an empty string for new instances;
 * deserialized instances leave it to the serialization base.
 */
using System.Runtime.Serialization;
using BOSCommon.Node.Object;
using BOSCommon.Object.Attributes;


namespace RenriLia.Tasks.Common.Schedule
{
  public abstract class ScheduleCommandBase : HostObject
  {
    private string displayName;

    public abstract string ObjectType
    {
      get;
    }

    public abstract void Execute();

    protected ScheduleCommandBase()
    {
      DisplayName = "";
    }

    protected ScheduleCommandBase(SerializationInfo info, StreamingContext contex)
      : base(info, contex)
    {
    }

    [SettingInfo(Translate = true)]
    public string DisplayName
    {
      get
      {
        return this.displayName;
      }
      set
      {
        this.displayName = value;
        this.OnPropertyChanged("DisplayName");
      }
    }
  }
}
