/*
 * Turns telegrams from one EnOcean switch-type water sensor into an alert flag, waiting one second
 * before raising it. A matching press telegram whose value differs from the current Value starts
 * mZeroDelayTimer, and when that timer fires it sets Value to true. A matching release telegram
 * (CheckZero) stops the timer and then either clears an active alert or, when none is active, sets
 * PowerOnTelegram. The sensor's ID and button live in the single EnOceanSwitch created in
 * OnCreate, which both settings read and write through.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Timers;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.EnOcean.Common;

namespace RenriLia.EnOcean.Devices
{
  [Serializable]
  [NodeInfo(DisplayName = "Water Sensor", Icon = "DeviceBoolean.svg", Parents = "RenriLia.EnOcean.EnOceanBBIPGateway, RenriLia.EnOcean;" +
                                                                                "RenriLia.EnOcean.Devices.EnOceanFolder, RenriLia.EnOcean",
            Info = "EnOcean water sensor.")]
  internal class WaterSensor : NodeBase
  {
    private EnOceanBBIPGateway mHardwareInterface;
    /// <summary>
    /// Holds the ID and button behind WaterSensorID and WaterSensorButton, and is handed to the
    /// helpers as a one-element switch list.
    /// </summary>
    private EnOceanSwitch mWaterSensor;
    private Timer mZeroDelayTimer;

    public WaterSensor() { }
    public WaterSensor(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

    protected override void OnCreate()
    {
      base.OnCreate();

      mWaterSensor = new EnOceanSwitch();
    }

    public NodeBase HardwarePlugin
    {
      get => mHardwareInterface;
      set => mHardwareInterface = (EnOceanBBIPGateway)value;
    }

    [NodeSetting(DisplayName = "Water Sensor ID", Category = "Water Sensor Settings",
                 Description = "ID of the EnOcean water sensor associated with this device and learned in on the EnOcean module.")]
    public string WaterSensorID
    {
      get => mWaterSensor.SwitchID;
      set => mWaterSensor.SwitchID = value;
    }

    [NodeSetting(DisplayName = "Water Sensor Button", Category = "Water Sensor Settings",
                 Description = "Enumeration of the EnOcean water sensor associated with this device and learned in on the EnOcean module.")]
    public SwitchButtonEnum WaterSensorButton
    {
      get => mWaterSensor.SwitchButton;
      set => mWaterSensor.SwitchButton = value;
    }

    [NodeValue(DisplayName = "Value", Description = "Value", ReadOnly = true, Template = "Alert")]
    public bool Value { get; set; }

    [NodeValue(DisplayName = "PowerOnTelegram", Description = "PowerOnTelegram", ReadOnly = true)]
    public bool PowerOnTelegram { get; set; }

    protected override void OnInit()
    {
      base.OnInit();

      mHardwareInterface = (EnOceanBBIPGateway)Host.GetParentObject(typeof(EnOceanBBIPGateway));
      mHardwareInterface.DataReceived += OnHardwareInterfaceDataReceived;

      // One-shot 1000 ms delay; a release telegram within that time keeps Value from becoming
      // true.
      mZeroDelayTimer = new Timer
      {
        Interval = 1000,
        AutoReset = false
      };
      mZeroDelayTimer.Elapsed += OnZeroDelayTimerTick;
    }

    protected override async Task OnStopAsync()
    {
      await base.OnStopAsync();

      mHardwareInterface.DataReceived -= OnHardwareInterfaceDataReceived;

      if(mZeroDelayTimer != null)
      {
        mZeroDelayTimer.Elapsed -= OnZeroDelayTimerTick;
        mZeroDelayTimer.Stop();
        mZeroDelayTimer.Dispose();
        mZeroDelayTimer = null;
      }
    }

    public void OnZeroDelayTimerTick(object sender, ElapsedEventArgs eArgs)
    {
      // Sets true whichever differing Switch Value started the timer.
      Value = true;
      mZeroDelayTimer.Stop();
    }

    private void OnHardwareInterfaceDataReceived(Hashtable hiVars)
    {
      try
      {
        if(((string)hiVars["Device Type"]).Equals("Switch"))
        {
          if(HelperFunctions.CheckSwitch(hiVars, mWaterSensor.SwitchID, mWaterSensor.SwitchButton, new[] { mWaterSensor }))
          {
            // Only a differing Switch Value restarts the delay; a repeat of the current state
            // leaves a running timer untouched.
            if(Value != (bool)hiVars["Switch Value"])
            {
              mZeroDelayTimer.Stop();
              mZeroDelayTimer.Start();
            }
          }
          else if(HelperFunctions.CheckZero(hiVars, mWaterSensor.SwitchID, mWaterSensor.SwitchButton, new[] { mWaterSensor }))
          {
            mZeroDelayTimer.Stop();

            // Example: a press released within one second leaves Value false and sets
            // PowerOnTelegram; a press held past one second sets Value, and the next release
            // clears it.
            if(Value)
            {
              Value = false;
            }
            else
            {
              PowerOnTelegram = true;
            }
          }
        }
      }
      catch(Exception ex)
      {
        Host.Exception("WaterSensor.OnHardwareInterfaceDataReceived", ex);
      }
    }
  }
}
