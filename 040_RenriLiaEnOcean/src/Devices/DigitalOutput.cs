/*
 * Exposes one EnOcean on/off output as a node value. Writing Value in demo mode stores the new
 * state directly. Outside demo mode it sends the gateway a press command for the virtual button,
 * then a release command. The stored state follows incoming switch telegrams that
 * HelperFunctions.CheckSwitch matches against the virtual button and the learned Switches. OnInit
 * restores the saved value and subscribes to the parent gateway's DataReceived, and OnStopAsync
 * unsubscribes, so OnInit must have run before Value is written.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.EnOcean.Common;
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace RenriLia.EnOcean.Devices
{
  [Serializable]
  [NodeInfo(DisplayName = "Digital Output", Icon = "DeviceBoolean.svg", Parents = "RenriLia.EnOcean.EnOceanBBIPGateway, RenriLia.EnOcean;" +
                                                                                  "RenriLia.EnOcean.Devices.EnOceanFolder, RenriLia.EnOcean", Info = "Digital output EnOcean device.")]
  internal class DigitalOutput : NodeBase
  {
    /// <summary>
    /// Gateway found among the node's ancestors in OnInit; while it is null, a write to Value
    /// throws inside the setter's try and is reported through Host.Exception.
    /// </summary>
    private EnOceanBBIPGateway mHardwareInterface;
    private bool mValue;

    [NodeSetting(DisplayName = "EnOcean Switch", Category = "Switch Settings",
                 Description = "Enumeration of the EnOcean switch associated with this device and learned in on the EnOcean module.")]
    public EnOceanSwitch[] Switches { get; set; } = new EnOceanSwitch[31];

    public DigitalOutput() { }
    public DigitalOutput(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

    protected override void OnCreate()
    {
      base.OnCreate();

      for(var i = 0; i < Switches.GetLength(0); i++)
      {
        Switches[i] = new EnOceanSwitch();
      }

      // Default button for new nodes; its letter becomes the first character of the command data
      // sent from Value.
      VirtualSwitchButton = SwitchButtonEnum.A;
    }

    [NodeSetting(DisplayName = "Virtual Switch ID", Category = "Virtual Button Settings",
                 Description = "ID of the virtual button associated with this device and learned in on the EnOcean module.")]
    public string VirtualSwitchID { get; set; }

    [NodeSetting(DisplayName = "Virtual Switch Button", Category = "Virtual Button Settings",
                 Description = "Enumeration of the virtual button associated with this device and learned in on the EnOcean module.")]
    public SwitchButtonEnum VirtualSwitchButton { get; set; }

    [NodeValue(DisplayName = "Value", Description = "Current output state.", Template = "Device")]
    public bool Value
    {
      get => mValue;

      set
      {
        // Writing the current value again sends nothing and raises no notification.
        if(mValue != value)
        {
          try
          {
            if(mHardwareInterface.DemoMode)
            {
              mValue = value;
              Host.ForcePropertyChange("Value");
            }
            else
            {
              var strVar = VirtualSwitchButton + (value ? "I" : "O");

              mHardwareInterface.SendCommand(new EnOceanCommand("Output", VirtualSwitchID, "P", strVar));
              mHardwareInterface.SendCommand(new EnOceanCommand("Output", VirtualSwitchID, "P","0"));
            }
          }
          catch(Exception ex)
          {
            Host.Exception("DigitalOutput.Value", ex);
          }
        }
      }
    }

    protected override void OnInit()
    {
      base.OnInit();

      // Falls back to the current field value, which is false on a new node.
      mValue = (bool)Host.GetSavedValue("Value", mValue);

      mHardwareInterface = (EnOceanBBIPGateway)Host.GetParentObject(typeof(EnOceanBBIPGateway));
      mHardwareInterface.DataReceived += OnHardwareInterfaceDataReceived;
    }

    protected override async Task OnStopAsync()
    {
      await base.OnStopAsync();

      mHardwareInterface.DataReceived -= OnHardwareInterfaceDataReceived;
    }

    private void OnHardwareInterfaceDataReceived(Hashtable hiVars)
    {
      try
      {
        if(((string)hiVars["Device Type"]).Equals("Switch"))
        {
          // Telegrams flagged as end of transmission are ignored; a missing key counts as not
          // ended.
          if(!hiVars.ContainsKey("End Transmition") || !(bool)hiVars["End Transmition"])
          {
            if(HelperFunctions.CheckSwitch(hiVars, VirtualSwitchID, VirtualSwitchButton, Switches))
            {
              // An unchanged value returns early, so no property-change notification is raised.
              if(mValue == (bool)hiVars["Switch Value"])
              {
                return;
              }

              mValue = (bool)hiVars["Switch Value"];

              Host.ForcePropertyChange("Value");
            }
          }
        }
      }
      catch(Exception ex)
      {
        Host.Exception("DigitalOutput.OnHardwareInterfaceDataReceived", ex);
      }
    }
  }
}
