/*
 * Represents an EnOcean sensor that reports four raw integer channels, scales each into a double
 * between configured bounds and watches for missing transmissions. Telegrams whose device type and
 * Sensor ID match are copied into Bit1Unscaled to Bit4Unscaled, whose setters call
 * HelperFunctions.ScaleValue to refresh Value1 to Value4. Each accepted telegram restarts
 * mSensorTimer. If none arrives within SensorSendInterval minutes, the timer reports a sensor
 * error through Host.Exception. OnInit subscribes to the gateway, OnStartAsync restores saved
 * values and starts the timer, and OnStopAsync undoes both.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.EnOcean.Common;
using System.Timers;

namespace RenriLia.EnOcean.Devices
{
  [Serializable]
  [NodeInfo(DisplayName = "Four Value Sensor", Icon = "DeviceDouble.svg", Parents = "RenriLia.EnOcean.EnOceanBBIPGateway, RenriLia.EnOcean;" +
                                                                                    "RenriLia.EnOcean.Devices.EnOceanFolder, RenriLia.EnOcean",
            Info = "EnOcean 4 values sensor.")]
  internal class FourValueSensor : NodeBase
  {
    private EnOceanBBIPGateway mHardwareInterface;
    private string mSensorID;
    private double mValue1;
    private double mValue2;
    private double mValue3;
    private double mValue4;

    /// <summary>
    /// Last raw channel values; each setter rescales only when its raw value changes.
    /// </summary>
    private int mBit1Unscaled, mBit2Unscaled, mBit3Unscaled, mBit4Unscaled;
    private Timer mSensorTimer;

    public FourValueSensor() { }
    public FourValueSensor(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

    protected override void OnCreate()
    {
      base.OnCreate();

      mBit1Unscaled = 0;
      mBit2Unscaled = 0;
      mBit3Unscaled = 0;
      mBit4Unscaled = 0;

      // Default of 21 minutes, which becomes 21 * 60000 = 1,260,000 ms for the timer.
      SensorSendInterval = 21;
    }

    public NodeBase HardwarePlugin
    {
      get => mHardwareInterface;
      set => mHardwareInterface = (EnOceanBBIPGateway)value;
    }

    #region Settings

    [NodeSetting(DisplayName = "Sensor Send Interval", Category = "Sensor Settings",
                 Description = "Time interval [in minutes] from last received sensor transmition before declaring a sensor error.")]
    public int SensorSendInterval { get; set; }

    [NodeSetting(DisplayName = "Sensor ID", Category = "Sensor Settings", Description = "EnOcean ID of the sensor.")]
    public string SensorID
    {
      get => mSensorID;
      set => mSensorID = value;
    }

    [NodeSetting(DisplayName = "Bit1 Min", Category = "Sensor Settings", Description = "Minimum expected value of bit 1.")]
    public double Bit1Min { get; set; }

    [NodeSetting(DisplayName = "Bit1 Max", Category = "Sensor Settings", Description = "Maximum expected value of bit 1.")]
    public double Bit1Max { get; set; }

    [NodeSetting(DisplayName = "Bit2 Min", Category = "Sensor Settings", Description = "Minimum expected value of bit 2.")]
    public double Bit2Min { get; set; }

    [NodeSetting(DisplayName = "Bit2 Max", Category = "Sensor Settings", Description = "Maximum expected value of bit 2.")]
    public double Bit2Max { get; set; }

    [NodeSetting(DisplayName = "Bit3 Min", Category = "Sensor Settings", Description = "Minimum expected value of bit 3.")]
    public double Bit3Min { get; set; }

    [NodeSetting(DisplayName = "Bit3 Max", Category = "Sensor Settings", Description = "Maximum expected value of bit 3.")]
    public double Bit3Max { get; set; }

    [NodeSetting(DisplayName = "Bit4 Min", Category = "Sensor Settings", Description = "Minimum expected value of bit 4.")]
    public double Bit4Min { get; set; }

    [NodeSetting(DisplayName = "Bit4 Max", Category = "Sensor Settings", Description = "Maximum expected value of bit 4.")]
    public double Bit4Max { get; set; }

    #endregion

    #region Values

    [NodeValue(DisplayName = "Value1", Description = "Value1.", ReadOnly = true, Template = "Label")]
    public double Value1
    {
      get => mValue1;

      set
      {
        // Differences no larger than double.Epsilon are ignored; none of the Value setters raises
        // a change notification.
        if(Math.Abs(mValue1 - value) > double.Epsilon)
        {
          mValue1 = value;
        }
      }
    }

    [NodeValue(DisplayName = "Value2", Description = "Value2.", Template = "Label")]
    public double Value2
    {
      get => mValue2;

      set
      {
        if(Math.Abs(mValue2 - value) > double.Epsilon)
        {
          mValue2 = value;
        }
      }
    }

    [NodeValue(DisplayName = "Value3", Description = "Value3.", ReadOnly = true, Template = "Label")]
    public double Value3
    {
      get => mValue3;

      set
      {
        if(Math.Abs(mValue3 - value) > double.Epsilon)
        {
          mValue3 = value;
        }
      }
    }

    [NodeValue(DisplayName = "Value4", Description = "Value4.", ReadOnly = true, Template = "Label")]
    public double Value4
    {
      get => mValue4;

      set
      {
        if(Math.Abs(mValue4 - value) > double.Epsilon)
        {
          mValue4 = value;
        }
      }
    }

    public int Bit1Unscaled
    {
      get => mBit1Unscaled;

      set
      {
        if(mBit1Unscaled != value)
        {
          mBit1Unscaled = value;
          // Uses the bounds current at the moment of change; editing Bit1Min or Bit1Max later has
          // no effect on Value1 until the raw value changes again.
          Value1 = HelperFunctions.ScaleValue(value, Bit1Min, Bit1Max);
        }
      }
    }

    public int Bit2Unscaled
    {
      get => mBit2Unscaled;

      set
      {
        if(mBit2Unscaled != value)
        {
          mBit2Unscaled = value;
          Value2 = HelperFunctions.ScaleValue(value, Bit2Min, Bit2Max);
        }
      }
    }

    public int Bit3Unscaled
    {
      get => mBit3Unscaled;

      set
      {
        if(mBit3Unscaled != value)
        {
          mBit3Unscaled = value;
          Value3 = HelperFunctions.ScaleValue(value, Bit3Min, Bit3Max);
        }
      }
    }

    public int Bit4Unscaled
    {
      get => mBit4Unscaled;

      set
      {
        if(mBit4Unscaled != value)
        {
          mBit4Unscaled = value;
          Value4 = HelperFunctions.ScaleValue(value, Bit4Min, Bit4Max);
        }
      }
    }

    #endregion

    #region Framework

    protected override void OnInit()
    {
      base.OnInit();

      mHardwareInterface = (EnOceanBBIPGateway)Host.GetParentObject(typeof(EnOceanBBIPGateway));
      mHardwareInterface.DataReceived += OnHardwareInterfaceDataReceived;
    }

    protected override async Task OnStartAsync()
    {
      await base.OnStartAsync();

      Bit1Unscaled = mBit1Unscaled;
      Bit2Unscaled = mBit2Unscaled;
      Bit3Unscaled = mBit3Unscaled;
      Bit4Unscaled = mBit4Unscaled;

      // Saved scaled values are restored directly, falling back to the current fields when nothing
      // is saved.
      Value1 = (double)Host.GetSavedValue("Value1", mValue1);
      Value2 = (double)Host.GetSavedValue("Value2", mValue2);
      Value3 = (double)Host.GetSavedValue("Value3", mValue3);
      Value4 = (double)Host.GetSavedValue("Value4", mValue4);
      
      // Interval is in milliseconds, so the minutes are multiplied by 60000; a zero or negative
      // setting makes the Interval assignment throw.
      mSensorTimer = new Timer
      {
        Interval = SensorSendInterval * 60000,
        AutoReset = false
      };

      mSensorTimer.Elapsed += SensorTimerElapsed;
      mSensorTimer.Start();
    }

    protected override async Task OnStopAsync()
    {
      await base.OnStopAsync();

      mHardwareInterface.DataReceived -= OnHardwareInterfaceDataReceived;

      if(mSensorTimer != null)
      {
        mSensorTimer.Elapsed -= SensorTimerElapsed;
        mSensorTimer.Stop();
        mSensorTimer.Dispose();
        mSensorTimer = null;
      }
    }

    #endregion

    #region Control

    private void OnHardwareInterfaceDataReceived(Hashtable hiVars)
    {
      try
      {
        // Device Type must match exactly, while Sensor IDs compare case-insensitively.
        if(((string)hiVars["Device Type"]).Equals("FourValueSensor") &&
           string.Equals((string)hiVars["Sensor ID"], SensorID, StringComparison.InvariantCultureIgnoreCase))
        {
          // Reflection reaches Bit1Unscaled to Bit4Unscaled by name and pairs them with hiVars
          // keys "Value 1" to "Value 4"; renaming those properties makes GetProperty return null,
          // and the resulting exception lands in the catch below.
          for(var i = 1; i <= 4; i++)
          {
            var currIndVar = (int)GetType().GetProperty("Bit" + i + "Unscaled").GetValue(this, null);
            // Each "Value n" entry must be a boxed int; any other type throws, which skips the
            // remaining channels and the timer restart.
            var newIndVar = (int)hiVars["Value " + i];

            if(newIndVar != currIndVar)
            {
              GetType().GetProperty("Bit" + i + "Unscaled").SetValue(this, newIndVar, null);
            }
          }

          // Stop then Start restarts the full countdown, so the error fires only after a whole
          // interval of silence.
          mSensorTimer.Stop();
          mSensorTimer.Start();
        }
      }
      catch(Exception ex)
      {
        Host.Exception("FourValueSensor.mHardwareInterface_DataReceived", ex);
      }
    }

    #endregion

    #region Timer

    private void SensorTimerElapsed(object sender, ElapsedEventArgs e)
    {
      // Reports with a null exception; with AutoReset false this happens once, until the next
      // matching telegram restarts the timer.
      Host.Exception("Sensor error. Please check the batteries.", null);
      mSensorTimer.Stop();
    }

    #endregion
  }
}
