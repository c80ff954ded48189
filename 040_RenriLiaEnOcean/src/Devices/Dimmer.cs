/*
 * Drives an EnOcean dimmer by emulating presses of a virtual rocker button, and tracks its
 * brightness as a 0 to 100 level by timing how long matched switches are held. Writing Value sends
 * one full on or off press for 100 or 0. Other levels hold the button for a time proportional to
 * the level difference, with mDimmingTimer ending the hold and mLockTimer blocking new levels
 * until shortly after. Incoming telegrams start mInputStopwatch on a matching press, and the
 * following release converts the hold time into a new level. OnInit must run before Value is
 * written because it finds the gateway and creates both timers.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using System;
using RenriLia.EnOcean.Common;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Collections;
using System.Diagnostics;
using System.Timers;

namespace RenriLia.EnOcean.Devices
{
  [Serializable]
  [NodeInfo(DisplayName = "Dimmer", Icon = "DeviceDimmer.svg", Parents = "RenriLia.EnOcean.EnOceanBBIPGateway, RenriLia.EnOcean;" +
                                                                         "RenriLia.EnOcean.Devices.EnOceanFolder, RenriLia.EnOcean", Info = "Dimmer EnOcean device.")]
  internal class Dimmer : NodeBase
  {
    private EnOceanBBIPGateway mHardwareInterface;
    /// <summary>
    /// Set by a matching press and cleared by the first release after it, so each press yields at
    /// most one level update.
    /// </summary>
    private bool mAcceptEnoceanZeroFlag;
    private int mValue;
    private int mWantedLevel;
    private bool mLastSwitchPressedState;
    private Timer mDimmingTimer;
    private Timer mLockTimer;
    /// <summary>
    /// True from the start of a dim hold until mLockTimer fires 100 ms after the hold ends;
    /// SendLevel drops every request made meanwhile, including 0 and 100.
    /// </summary>
    private bool mLocked;
    /// <summary>
    /// Measures how long a matched switch is held, from its press telegram to its release telegram.
    /// </summary>
    private readonly Stopwatch mInputStopwatch = new Stopwatch();

    [NodeSetting(DisplayName = "Switches", Category = "Switch Settings",
                 Description = "Enumeration of the EnOcean switch associated with this device and learned in on the EnOcean module.",
                 Editor = "EnOcean.TypeEditors.SwitchesTypeEditor")]
    public EnOceanSwitch[] Switches { get; set; } = new EnOceanSwitch[31];

    public Dimmer() { }

    public Dimmer(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }
    protected override void OnCreate()
    {
      base.OnCreate();

      VirtualSwitchButton = SwitchButtonEnum.A;
      // Defaults in milliseconds: a full 0 to 100 ramp takes 2500 ms beyond a 900 ms threshold,
      // and any hold shorter than the threshold counts as a short press.
      DimmingTime = 2500;
      SwitchDelayTime = 50;
      DimmingDelayTime = 900;

      for(var i = 0; i < Switches.GetLength(0); i++)
      {
        Switches[i] = new EnOceanSwitch();
      }
    }

    public NodeBase HardwarePlugin
    {
      get => mHardwareInterface;
      set => mHardwareInterface = (EnOceanBBIPGateway)value;
    }

    [NodeSetting(DisplayName = "Virtual Switch ID", Category = "Virtual Button Settings",
                 Description = "ID of the virtual button associated with this device and learned in on the EnOcean module.")]
    public string VirtualSwitchID { get; set; }

    [NodeSetting(DisplayName = "Virtual Switch Button", Category = "Virtual Button Settings",
                 Description = "Enumeration of the virtual button associated with this device and learned in on the EnOcean module.")]
    public SwitchButtonEnum VirtualSwitchButton { get; set; }

    [NodeValue(DisplayName = "Value", Description = "Current output state.", Template = "Dimmer")]
    public int Value
    {
      get => mValue;

      set
      {
        try
        {
          if(mHardwareInterface.DemoMode)
          {
            mValue = value;
            Host.ForcePropertyChange("Value");

            return;
          }

          //if DEMO mode is not set on
          mWantedLevel = value;
          // In live mode mValue is not set here; the shown level changes only when the handler
          // below converts reported switch telegrams into a level.
          SendLevel(mWantedLevel);
        }
        catch(Exception ex)
        {
          Host.Exception("Dimmer.Level", ex);
        }
      }
    }

    private void SendLevel(int value)
    {
      if(mLocked)
      {
        return;
      }

      // 0 and 100 are sent as one off or on press followed at once by a release ("0"); other
      // values are reached by holding the button.
      switch(value)
      {
        case 0:
          mHardwareInterface.SendCommand(new EnOceanCommand("Level", VirtualSwitchID, "P", VirtualSwitchButton + "O"));
          mHardwareInterface.SendCommand(new EnOceanCommand("Level", VirtualSwitchID, "P", "0"));
          break;

        case 100:
          mHardwareInterface.SendCommand(new EnOceanCommand("Level", VirtualSwitchID, "P", VirtualSwitchButton + "I"));
          mHardwareInterface.SendCommand(new EnOceanCommand("Level", VirtualSwitchID, "P", "0"));
          break;

        default:
          if(value > mValue && value < 100)
          {
            var tempTime = (int)(DimmingDelayTime + ((value - mValue) / 100.0 * DimmingTime));

            // Stopping before changing Interval makes the countdown restart from the new duration.
            mDimmingTimer.Stop();
            mDimmingTimer.Interval = tempTime;
            mDimmingTimer.Start();

            mLocked = true;

            mHardwareInterface.SendCommand(new EnOceanCommand("Level", VirtualSwitchID, "P", VirtualSwitchButton + "I"));
          }

          if(value < mValue && value > 0)
          {
            // Same timing when dimming down, e.g. from 80 to 30: 900 + 0.5 * 2500 = 2150 ms
            // holding the O press.
            var tempTime = (int)(DimmingDelayTime + ((mValue - value) / 100.0 * DimmingTime));

            mDimmingTimer.Stop();
            mDimmingTimer.Interval = tempTime;
            mDimmingTimer.Start();

            mLocked = true;

            mHardwareInterface.SendCommand(new EnOceanCommand("Level", VirtualSwitchID, "P", VirtualSwitchButton + "O"));
          }

          break;
      }
    }

    [NodeSetting(DisplayName = "Dimming Time", Category = "Timers",
                 Description = "Time interval (in milliseconds) in which the dimmer module goes from 0% to 100% brightness")]
    public int DimmingTime { get; set; }

    [NodeSetting(DisplayName = "Switch Delay Time", Category = "Timers",
                 Description = "Minimal time interval (in milliseconds) of short switch pulse.")]
    public int SwitchDelayTime { get; set; }

    [NodeSetting(DisplayName = "Dimming Delay Time", Category = "Timers",
                 Description = "Maximal time interval (in milliseconds) in which the dimmer module goes instantenously from 0% to 100% brightness.")]
    public int DimmingDelayTime { get; set; }

    protected override void OnInit()
    {
      base.OnInit();

      mValue = (int)Host.GetSavedValue("Value", mValue);

      mHardwareInterface = (EnOceanBBIPGateway)Host.GetParentObject(typeof(EnOceanBBIPGateway));
      mHardwareInterface.DataReceived += OnHardwareInterfaceDataReceived;

      // AutoReset false makes each timer fire once per Start.
      mDimmingTimer = new Timer { AutoReset = false };
      mDimmingTimer.Elapsed += OnDimmingTimerTick;

      mLockTimer = new Timer { AutoReset = false };
      mLockTimer.Elapsed += OnLockTimerTick;
    }

    protected override async Task OnStartAsync()
    {
      await base.OnStartAsync();

      // The wanted level starts from the restored value.
      mWantedLevel = mValue;
    }

    protected override async Task OnStopAsync()
    {
      await base.OnStopAsync();

      mHardwareInterface.DataReceived -= OnHardwareInterfaceDataReceived;

      // Unsubscribing, disposing and nulling each timer means a repeated stop skips these blocks.
      if(mDimmingTimer != null)
      {
        mDimmingTimer.Elapsed -= OnDimmingTimerTick;
        mDimmingTimer.Stop();
        mDimmingTimer.Dispose();
        mDimmingTimer = null;
      }

      if(mLockTimer != null)
      {
        mLockTimer.Elapsed -= OnLockTimerTick;
        mLockTimer.Stop();
        mLockTimer.Dispose();
        mLockTimer = null;
      }
    }

    /// <summary>
    /// Ends a dim hold by sending the release command, then starts the 100 ms lock timer; SendLevel
    /// stays blocked until OnLockTimerTick clears mLocked. Both handlers run on System.Timers.Timer
    /// callback threads.
    /// </summary>
    public void OnDimmingTimerTick(object sender, ElapsedEventArgs eArgs)
    {
      mHardwareInterface.SendCommand(new EnOceanCommand("TimerStop", VirtualSwitchID, "P", "0"));

      mLockTimer.Interval = 100.0;
      mLockTimer.Stop();
      mLockTimer.Start();
    }

    public void OnLockTimerTick(object sender, ElapsedEventArgs eArgs) { mLocked = false; }

    #region Switch control logic

    private void OnHardwareInterfaceDataReceived(Hashtable hiVars)
    {
      try
      {
        if(((string)hiVars["Device Type"]).Equals("Switch"))
        {
          // A matching press records its direction and restarts the stopwatch, so a second press
          // before any release restarts the timing.
          if(HelperFunctions.CheckSwitch(hiVars, VirtualSwitchID, VirtualSwitchButton, Switches))
          {
            mAcceptEnoceanZeroFlag = true;
            mLastSwitchPressedState = (bool)hiVars["Switch Value"];
            mInputStopwatch.Reset();
            mInputStopwatch.Start();
          }
          else if(HelperFunctions.CheckZero(hiVars, VirtualSwitchID, VirtualSwitchButton, Switches) && mAcceptEnoceanZeroFlag)
          {
            mAcceptEnoceanZeroFlag = false;

            mInputStopwatch.Stop();

            // Holds shorter than DimmingDelayTime count as a short press: the level jumps to 100
            // or 0 depending on the recorded direction.
            if(mInputStopwatch.ElapsedMilliseconds < DimmingDelayTime)
            {
              mValue = mLastSwitchPressedState ? 100 : 0;
            }
            else
            {
              // Example with defaults: a 1900 ms hold gives round((1900 - 900) / 2500 * 100) = 40
              // points.
              var relativeLevelChange = (int)Math.Round((mInputStopwatch.ElapsedMilliseconds - DimmingDelayTime)
                                                        / (double)DimmingTime * 100);

              if(mLastSwitchPressedState)
              {
                if(mValue + relativeLevelChange <= 100)
                {
                  mValue += relativeLevelChange;
                }
                else
                {
                  mValue = 100;
                }
              }
              else if(mValue > 0)
              {
                if(mValue - relativeLevelChange >= 0)
                {
                  mValue -= relativeLevelChange;
                }
                else
                {
                  mValue = 1;
                }
              }
            }

            // Raised after every accepted release, even when the level did not change.
            Host.ForcePropertyChange("Value");
          }
        }
      }
      catch(Exception ex)
      {
        Host.Exception("Dimmer.mHardwareInterface_DataReceived", ex);
      }
    }

    #endregion
  }
}
