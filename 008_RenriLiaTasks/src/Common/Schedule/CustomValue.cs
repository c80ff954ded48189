/*
 * Writes a stored value into a property reached through a ValueReference. OnInit converts the
 * value to the reference's property type. Execute writes it only when it is not null. The Template
 * property builds, on every read, the control the referenced host offers for that property, so
 * Reference and Host must be set before it is read.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Common;
using BOSCommon.Interfaces;
using BOSCommon.Object;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using TelvaZo.Common;
using Task = RenriLia.Tasks.Common;


namespace RenriLia.Tasks.Common.Schedule
{
  [Serializable]
  public class CustomValue : ScheduleCommandBase
  {
    private ValueReference reference;
    private object value;

    public CustomValue()
      : base()
    {
      // The serialization constructor creates no reference, so only this constructor gives an
      // instance a non-null Reference.
      Reference = new ValueReference();
    }

    public CustomValue(SerializationInfo info, StreamingContext ctxt)
      : base(info, ctxt)
    {
    }

    public override string ToString()
    {
      return DisplayName + " (" + Reference + ") ";
    }

    [SettingInfo(Hidden = true, ClientOnly = true)]public override string ObjectType { get { return Reference?.PropertyTypeName; } }
    [SettingInfo(OldSerName="ObjectReference", FodyInclude = true)]
    public ValueReference Reference {
      get
      {
        return this.reference;
      }
      set
      {
        // ObjectType and Template are both derived from Reference, so listeners are told that they
        // changed as well.
        this.reference = value;
        this.OnPropertyChanged(nameof (ObjectType));
        this.OnPropertyChanged("Template");
        this.OnPropertyChanged(nameof (Reference));
      }
    }
    [SettingInfo(FodyInclude = true)]
    public object Value {
      get
      {
        return this.value;
      }
      set
      {
        this.value = value;
        this.OnPropertyChanged(nameof (Value));
      }
    }
    [SettingInfo(Hidden = true, ClientOnly = true)]public IThemeControl Template { get { return CreateTemplate(); } }

    private IThemeControl CreateTemplate()
    {
      // When the host has a Config, no control is built and null is returned.
      if (Host?.Config != null)
      {
        return null;
      }

      if (Reference.ReferencedHost != null)
      {
        foreach (var valueControl in Reference.ReferencedHost.NodeTypeInfo.GetValueControls())
        {
          // The first value control whose name matches the referenced property is built,
          // initialized with Host and returned; later matches are ignored.
          if (valueControl.ValueName == Reference.PropertyName)
          {
            var ret = TelvaZo.Helpers.ControlBuilder.GetControl(Host, valueControl, Reference.ReferencedHost.Path, Reference.ReferencedHost.Name, TelvaZo.Helpers.ControlTextEnum.Button, null, false);
            ret.Init(Host, null);
            return ret;
          }
        }
      }
      return null;
    }

    protected override void OnInit()
    {
      // A value loaded from storage may have a looser type, so it is converted to the property's
      // type before Execute writes it.
      Value = Reference.ConvertValue(Value);
    }

    public override void Execute()
    {
      // A null Value means nothing is written to the referenced property.
      if (Value != null)
      {
        Reference.Value = Value;
      }
    }
  }
}
