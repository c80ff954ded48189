/*
 * Turns the CTS and CD levels from UPSDriver into the PowerFail and LowBattery node values. Each
 * pin is mapped through a setting that says whether a low or a high level is the active state, and
 * text messages go to the host on power loss and restore. OnInit creates the driver and a one-shot
 * timer, OnStartAsync connects only when Enabled is set, and OnStopAsync disposes the timer and
 * disconnects. With FilterPowerFailures on, a loss is reported only if PowerFail is still true
 * when the timer elapses after PowerFailureInterval seconds, and a restore before then is not
 * reported.
 */
using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Timers;
using BOSCommon;
using BOSCommon.Log;
using BOSCommon.Log.Common;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.UPSGeneric.Driver;

namespace RenriLia.UPSGeneric;

[Serializable]
[NodeInfo(DisplayName = "UPS Generic", Icon = "UPS.svg",
    Info =
        "UPS device via a serial port interface that signals AC and battery status using CTS and CD pins.",
    Parents = "DorroFen.Devices, DorroFen")]
internal class UPSGeneric : NodeBase
{
    #region Members

    private UPSDriver mUPS;


    private bool mLowBattery = false;
    private bool mPowerFail = false;
    /// <summary>
    /// True from the start of a filtered outage until the timer reports it. While it is true, a
    /// restore posts no message, because no loss was announced.
    /// </summary>
    private bool mShortPowerFailure;
    /// <summary>
    /// Held in milliseconds. PowerFailureInterval converts to and from seconds.
    /// </summary>
    private int mPowerFailTimerInterval;
    private Timer mPowerFailureTimer;

    #endregion

    #region Initialization

    public UPSGeneric()
        : base()
    {
    }

    public UPSGeneric(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    protected override void OnCreate()
    {
        base.OnCreate();

        // Initial SETTINGS parameters
        COMPort = "COM1";
        PowerFailPinValue = PowerFailPinValueEnum.CTSLow;
        LowBatteryPinValue = LowBatteryPinValueEnum.CDLow;
        // Ten seconds, which the setter stores as 10000 ms.
        PowerFailureInterval = 10;
    }
    #endregion

    #region Settings Properties

    private bool mEnabled;

    [NodeSettingAttribute(DisplayName = "Enabled",
        Description = "Enables/disables UPSGeneric functionality.")]
    public bool Enabled
    {
        get => mEnabled;
        set
        {
            mEnabled = value;
            OnPropertyChanged("Enabled");
        }
    }

    private string mCOMPortName;

    [NodeSettingAttribute(
        DisplayName = "COM Port",
        Description = "COM Port that the UPS is connected to.",
        Validator = "Common.COMPortValidator",
        Editor = "General.TypeEditors.COMPortSelector")]
    public string COMPort
    {
        get => mCOMPortName;
        set
        {
            mCOMPortName = value;
            OnPropertyChanged("COMPort");
        }
    }

    private PowerFailPinValueEnum mPowerFailPinValue;

    [NodeSettingAttribute(DisplayName = "Power Fail Pin Value Enum",
        Category = "Settings",
        Description = "CTS pin value for power failure indication.")]
    public PowerFailPinValueEnum PowerFailPinValue
    {
        get => mPowerFailPinValue;
        set
        {
            mPowerFailPinValue = value;
            OnPropertyChanged("PowerFailPinValue");
        }
    }

    private LowBatteryPinValueEnum mLowBatteryPinValue;

    [NodeSettingAttribute(DisplayName = "Low Battery Pin Value",
        Category = "Settings",
        Description = "CD pin value for low battery indication.")]
    public LowBatteryPinValueEnum LowBatteryPinValue
    {
        get => mLowBatteryPinValue;
        set
        {
            mLowBatteryPinValue = value;
            OnPropertyChanged("LowBatteryPinValue");
        }
    }

    private bool mFilterPowerFailures;

    [NodeSettingAttribute(DisplayName = "Filter Power Failures",
        Category = "Power failures filter",
        Description =
            "If this setting is set to true the short termed power shortages will not be reported (see also PowerFailureInterval description).")]
    public bool FilterPowerFailures
    {
        get => mFilterPowerFailures;
        set
        {
            mFilterPowerFailures = value;
            OnPropertyChanged("FilterPowerFailures");
        }
    }

    [NodeSettingAttribute(DisplayName = "Power Failure Interval",
        Category = "Power failures filter",
        Description =
            "Interval (in seconds) of power outage duration for it to be reported (see also FilterPowerFailures description).")]
    public int PowerFailureInterval
    {
        // Integer division turns the stored milliseconds back into seconds, e.g. 10000 becomes 10.
        get => mPowerFailTimerInterval / 1000;
        set
        {
            // Values below one, including zero and negatives, are clamped to one second, e.g. 0 is
            // stored as 1000 ms and read back as 1.
            if (value < 1)
            {
                mPowerFailTimerInterval = 1 * 1000;
                OnPropertyChanged("PowerFailureInterval");
            }
            else
            {
                mPowerFailTimerInterval = value * 1000;
                OnPropertyChanged("PowerFailureInterval");
            }
        }
    }

    #endregion

    #region Value Properties

    [NodeValueAttribute(DisplayName = "Low Battery",
        Description = "Low battery indication value.",
        Template = "Low Battery",
        ReadOnly = true,
        PersistToDatabase = false)]
    public bool LowBattery
    {
        get => mLowBattery;
        set
        {
            // When PropertiesSetterActionEnabled is false, the value is stored and notified even
            // if unchanged. When it is true, only a real change raises notification.
            if (!PropertiesSetterActionEnabled)
            {
                mLowBattery = value;
                OnPropertyChanged("LowBattery");
            }
            else
            {
                if (mLowBattery != value)
                {
                    mLowBattery = value;
                    OnPropertyChanged("LowBattery");
                }
            }
        }
    }

    [NodeValueAttribute(DisplayName = "Power Fail",
        Description = "Power fail indication value.",
        Template = "Power Fail",
        ReadOnly = true,
        PersistToDatabase = false)]
    public bool PowerFail
    {
        get => mPowerFail;
        set
        {
            if (!PropertiesSetterActionEnabled)
            {
                mPowerFail = value;
                OnPropertyChanged("PowerFail");
            }
            else
            {
                // Only this path reacts to power changes, and only on a real change. The other
                // branch stores the value but posts no messages and never touches the timer.
                if (mPowerFail != value)
                {
                    mPowerFail = value;
                    OnPropertyChanged("PowerFail");

                    if (FilterPowerFailures)
                    {
                        if (mPowerFail)
                        {
                            mShortPowerFailure = true;
                            mPowerFailureTimer.Stop();
                            // Stop followed by Start restarts the countdown, so each new outage
                            // waits the full interval from its own start.
                            mPowerFailureTimer.Start();
                        }
                        else
                        {
                            // Example with a 10 s interval: power lost at 0 s and back at 4 s
                            // leaves mShortPowerFailure true, so nothing is posted. When the timer
                            // fires at 10 s it finds PowerFail false and stays silent too.
                            if (mShortPowerFailure == false)
                            {
                                Host.Message(MessageType.TextMessage, "[ACPowerRestored]");
                                Host.ForcePropertyChange("PowerFail");

                            }
                        }
                    }
                    else
                    {
                        if (mPowerFail)
                            Host.Message(MessageType.TextMessage, "[ACPowerLoss]");
                        else
                            Host.Message(MessageType.TextMessage, "[ACPowerRestored]");
                    }
                }
            }
        }
    }

    #endregion

    #region Control Methods

    protected override void OnInit()
    {
        base.OnInit();
        mUPS = new UPSDriver(COMPort, this);
        // Interval is read once here in milliseconds, e.g. a setting of 10 gives 10000 ms.
        // AutoReset false makes the timer fire once per Start.
        mPowerFailureTimer = new Timer
        {
            AutoReset = false,
            Interval = PowerFailureInterval * 1000
        };
        mPowerFailureTimer.Elapsed += mPowerFailureTimer_Elapsed;
    }


    protected override async Task OnStartAsync()
    {
        await base.OnStartAsync();
        Connect();
    }

    protected override async Task OnStopAsync()
    {
        await base.OnStopAsync();
        if (mPowerFailureTimer != null)
        {
            mPowerFailureTimer.Elapsed -= mPowerFailureTimer_Elapsed;
            mPowerFailureTimer.Stop();
            mPowerFailureTimer.Dispose();
            mPowerFailureTimer = null;
        }

        mUPS.Disconnect();
    }

    private void Connect()
    {
        // When the node is disabled the driver is never opened, so PowerFail and LowBattery keep
        // their current values.
        if (Enabled)
        {
            mUPS.Connect();
        }
        else
        {
            Host.Message(MessageType.TextMessage, "[DeviceDisabled]");
        }
    }

    #endregion

    #region Driver events

    public void OnConnected(bool isConnected)
    {
        if (isConnected)
            Host.Message(MessageType.TextMessage, "[DeviceConnected]");
        else
            Host.Exception("[ErrorConnecting]");
    }

    private void mPowerFailureTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
        mPowerFailureTimer.Stop();
        // Reports the loss only if power is still out after the full interval. Clearing
        // mShortPowerFailure lets the later restore post [ACPowerRestored].
        if (mPowerFail)
        {
            Host.Message(MessageType.TextMessage, "[ACPowerLoss]");
            Host.ForcePropertyChange("PowerFail");
            mShortPowerFailure = false;
        }
    }

    public void OnExceptionRaised(string exceptionMessage, Exception exception)
    {
        Host.Exception(exceptionMessage, exception);
    }

    public void OnCtsChanged(bool value)
    {
        // With CTSHigh an asserted CTS means power has failed. With the default CTSLow the level
        // is inverted, so CTS true gives PowerFail false.
        if (PowerFailPinValue == PowerFailPinValueEnum.CTSHigh)
            PowerFail = value;
        if (PowerFailPinValue == PowerFailPinValueEnum.CTSLow)
            PowerFail = !value;
    }

    public void OnCDChanged(bool value)
    {
        // Same mapping for CD: with the default CDLow, CD false gives LowBattery true.
        if (LowBatteryPinValue == LowBatteryPinValueEnum.CDHigh)
            LowBattery = value;
        if (LowBatteryPinValue == LowBatteryPinValueEnum.CDLow)
            LowBattery = !value;
    }

    #endregion
}

#region Settings Property Types

/// <summary>
/// Chooses which CTS level OnCtsChanged treats as a power failure.
/// </summary>
public enum PowerFailPinValueEnum
{
    CTSLow,
    CTSHigh
}

/// <summary>
/// Chooses which CD level OnCDChanged treats as a low battery.
/// </summary>
public enum LowBatteryPinValueEnum
{
    CDLow,
    CDHigh
}

#endregion
