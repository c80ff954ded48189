/*
 * Represents a Satel alarm panel as a device node, with its alarm zones as child nodes, and
 * connects a SatelDriver to the node host. Satel holds the connection settings and the PIN, and in
 * OnInit it builds the driver and the Partitions, Zones and Outputs folders. It forwards arm,
 * disarm, bypass and output commands to the driver only while Connected. The driver reports back
 * through the Received methods, which copy panel trouble flags into change-notifying properties or
 * update matching Output nodes. Each Zone finds its Satel through its grandparent node and routes
 * its bypass functions through it, while OnStatusReceived maps a reading code to one zone flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

using BOSCommon.Drivers.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

using RenriLia.Satel.Driver;
using RenriLia.Satel.Driver.Data;

namespace RenriLia.Satel;

/// <summary>
/// Device node for one panel. It owns the driver, the connection settings and the panel-wide
/// trouble flags, and it is the single entry point that child nodes use to send commands.
/// </summary>
[Serializable]
[NodeInfo(DisplayName = "Satel", Icon = "Satel.svg", Parents = "DorroFen.Devices, DorroFen", Info="")]
public class Satel : NodeBaseDeviceDemo
{
    #region Variables

    /// <summary>
    /// Created in OnInit and replaced on every OnInit. It is null before OnInit runs, so Driver,
    /// GetEvents and every command method depend on OnInit having run first.
    /// </summary>
    SatelDriver mDriver;
    /// <summary>
    /// Backing fields for the panel trouble flags. They are written only through the private
    /// setters, and Troubles1Received is the only caller that assigns them.
    /// </summary>
    bool mOut1, mOut2, mOut3, mOut4, mKpd, mEx1Ex2, mBattery, mAC, mDt1, mDt2, mDtm, mRtc, mNoDtr, mNoBattery, mExternalModemInitializationTrouble, mExternalModemCommand;
    bool mNoVoltageOnTelephoneLine, mBadSignalOnTelephoneLine, mNoSignalOnTelephoneLine, mMonitoringToStation1Trouble, mMonitoringToStation2Trouble, mEEPROMOrAccessToRtcTrouble;
    bool mRarMemoryTrouble, mIntegraMainPanelRestartMemory;
    string mIPAddress;
    int mPort;
    /// <summary>
    /// Stored PIN. It is sent with every command except DisarmWithPIN and ArmWithPIN, which take
    /// their own pin.
    /// </summary>
    string mPassword;
    #endregion

    #region Properties

    /// <summary>
    /// Exposes the driver to the base class. It returns null until OnInit has created it.
    /// </summary>
    public override IDriver Driver
    {
        get { return mDriver; }
    }

    public IEnumerable<Partition> Partitions
    {
        // Looked up from the host tree on every access rather than cached, so partition nodes
        // added or removed after init are reflected.
        get { return Host.GetDescendantsNodeObjectsOfType<Partition>(); }
    }

    public IEnumerable<Zone> Zones
    {
        get { return Host.GetDescendantsNodeObjectsOfType<Zone>(); }
    }

    /// <summary>
    /// OutputInfoReceived enumerates this each time it runs, so Output nodes created at any time
    /// are matched.
    /// </summary>
    public IEnumerable<Output> Outputs
    {
        get { return Host.GetDescendantsNodeObjectsOfType<Output>(); }
    }

    /// <summary>
    /// Connection settings raise a change notification on every assignment, even when the value is
    /// unchanged. Status properties below behave differently.
    /// </summary>
    [NodeSetting(DisplayName = "IP Address", Category = "Connection")]
    public string IPAddress
    {
        get { return mIPAddress; }
        set
        {
            mIPAddress = value;
            OnPropertyChanged("IPAddress");
        }
    }

    [NodeSetting(DisplayName = "Port", Category = "Connection")]
    public int Port
    {
        get { return mPort; }
        set
        {
            mPort = value;
            OnPropertyChanged("Port");
        }
    }

    [NodeSetting(DisplayName = "Password", Description = "PIN code for arming and disarming", PasswordField = true)]
    public string Password
    {
        get { return mPassword; }
        set
        {
            mPassword = value;
            OnPropertyChanged("Password");
        }
    }

    #endregion

    #region Constructor

    /// <summary>
    /// Parameterless constructor for new nodes. Default settings are applied in OnCreate, not here.
    /// </summary>
    public Satel()
    { }

    /// <summary>
    /// Serialization constructor. Saved settings are restored by the base class, and no defaults
    /// are reapplied.
    /// </summary>
    public Satel(SerializationInfo info, StreamingContext context) : base(info, context)
    { }
    #endregion

    #region Status properties
    /// <summary>
    /// Status flag with a private setter guarded by an equality check, so PropertyChanged fires
    /// only when the value really changes. Every status property below follows the same pattern.
    /// </summary>
    [NodeValue(DisplayName = "Trouble1", Description = "", Template = "Label")]
    public bool Out1
    {
        get { return mOut1; }
        private set
        {
            if (mOut1 == value) return;
            mOut1 = value;
            OnPropertyChanged("Out1");
        }
    }

    [NodeValue(DisplayName = "Trouble2", Description = "", Template = "Label")]
    public bool Out2
    {
        get { return mOut2; }
        private set
        {
            if (mOut2 == value) return;
            mOut2 = value;
            OnPropertyChanged("Out2");
        }
    }

    [NodeValue(DisplayName = "Trouble3", Description = "", Template = "Label")]
    public bool Out3
    {
        get { return mOut3; }
        private set
        {
            if (mOut3 == value) return;
            mOut3 = value;
            OnPropertyChanged("Out3");
        }
    }

    [NodeValue(DisplayName = "Trouble4", Description = "", Template = "Label")]
    public bool Out4
    {
        get { return mOut4; }
        private set
        {
            if (mOut4 == value) return;
            mOut4 = value;
            OnPropertyChanged("Out4");
        }
    }

    [NodeValue(DisplayName = "KPD", Description = "", ReadOnly = true, Template = "Label")]
    public bool Kpd
    {
        get { return mKpd; }
        private set
        {
            if (mKpd == value) return;
            mKpd = value;
            OnPropertyChanged("Kpd");
        }
    }

    [NodeValue(DisplayName = "Ex1 or Ex2", Description = "", ReadOnly = true, Template = "Label")]
    public bool Ex1Ex2
    {
        get { return mEx1Ex2; }
        private set
        {
            if (mEx1Ex2 == value) return;
            mEx1Ex2 = value;
            OnPropertyChanged("Ex1Ex2");
        }
    }

    [NodeValue(DisplayName = "Battery", Description = "", ReadOnly = true, Template = "Label")]
    public bool Battery
    {
        get { return mBattery; }
        private set
        {
            if (mBattery == value) return;
            mBattery = value;
            OnPropertyChanged("Battery");
        }
    }

    [NodeValue(DisplayName = "AC", Description = "", ReadOnly = true, Template = "Label")]
    public bool AC
    {
        get { return mAC; }
        private set
        {
            if (mAC == value) return;
            mAC = value;
            OnPropertyChanged("AC");
        }
    }

    [NodeValue(DisplayName = "Dt1", Description = "", ReadOnly = true, Template = "Label")]
    public bool Dt1
    {
        get { return mDt1; }
        private set
        {
            if (mDt1 == value) return;
            mDt1 = value;
            OnPropertyChanged("Dt1");
        }
    }

    [NodeValue(DisplayName = "Dt2", Description = "", ReadOnly = true, Template = "Label")]
    public bool Dt2
    {
        get { return mDt2; }
        private set
        {
            if (mDt2 == value) return;
            mDt2 = value;
            OnPropertyChanged("Dt2");
        }
    }

    [NodeValue(DisplayName = "Dtm", Description = "", ReadOnly = true, Template = "Label")]
    public bool Dtm
    {
        get { return mDtm; }
        private set
        {
            if (mDtm == value) return;
            mDtm = value;
            OnPropertyChanged("Dtm");
        }
    }

    [NodeValue(DisplayName = "Rtc", Description = "", ReadOnly = true, Template = "Label")]
    public bool Rtc
    {
        get { return mRtc; }
        private set
        {
            if (mRtc == value) return;
            mRtc = value;
            OnPropertyChanged("Rtc");
        }
    }

    [NodeValue(DisplayName = "No Dtr", Description = "", ReadOnly = true, Template = "Label")]
    public bool NoDtr
    {
        get { return mNoDtr; }
        private set
        {
            if (mNoDtr == value) return;
            mNoDtr = value;
            OnPropertyChanged("NoDtr");
        }
    }

    [NodeValue(DisplayName = "No Battery", Description = "", ReadOnly = true, Template = "Label")]
    public bool NoBattery
    {
        get { return mNoBattery; }
        private set
        {
            if (mNoBattery == value) return;
            mNoBattery = value;
            OnPropertyChanged("NoBattery");
        }
    }

    [NodeValue(DisplayName = "External Modem Initialization Trouble", Description = "", ReadOnly = true, Template = "Label")]
    public bool ExternalModemInitializationTrouble
    {
        get { return mExternalModemInitializationTrouble; }
        private set
        {
            if (mExternalModemInitializationTrouble == value) return;
            mExternalModemInitializationTrouble = value;
            OnPropertyChanged("ExternalModemInitializationTrouble");
        }
    }

    [NodeValue(DisplayName = "External Modem Command", Description = "", ReadOnly = true, Template = "Label")]
    public bool ExternalModemCommand
    {
        get { return mExternalModemCommand; }
        private set
        {
            if (mExternalModemCommand == value) return;
            mExternalModemCommand = value;
            OnPropertyChanged("ExternalModemCommand");
        }
    }

    [NodeValue(DisplayName = "No Voltage On Telephone Line", Description = "", ReadOnly = true, Template = "Label")]
    public bool NoVoltageOnTelephoneLine
    {
        get { return mNoVoltageOnTelephoneLine; }
        private set
        {
            if (mNoVoltageOnTelephoneLine == value) return;
            mNoVoltageOnTelephoneLine = value;
            OnPropertyChanged("NoVoltageOnTelephoneLine");
        }
    }

    [NodeValue(DisplayName = "Bad Signal on Telephone Line", Description = "", ReadOnly = true, Template = "Label")]
    public bool BadSignalOnTelephoneLine
    {
        get { return mBadSignalOnTelephoneLine; }
        private set
        {
            if (mBadSignalOnTelephoneLine == value) return;
            mBadSignalOnTelephoneLine = value;
            OnPropertyChanged("BadSignalOnTelephoneLine");
        }
    }

    [NodeValue(DisplayName = "No Signal on Telephone Line", Description = "", ReadOnly = true, Template = "Label")]
    public bool NoSignalOnTelephoneLine
    {
        get { return mNoSignalOnTelephoneLine; }
        private set
        {
            if (mNoSignalOnTelephoneLine == value) return;
            mNoSignalOnTelephoneLine = value;
            OnPropertyChanged("NoSignalOnTelephoneLine");
        }
    }

    [NodeValue(DisplayName = "Monitoring to Station 1 Trouble", Description = "", ReadOnly = true, Template = "Label")]
    public bool MonitoringToStation1Trouble
    {
        get { return mMonitoringToStation1Trouble; }
        private set
        {
            if (mMonitoringToStation1Trouble == value) return;
            mMonitoringToStation1Trouble = value;
            OnPropertyChanged("MonitoringToStation1Trouble");
        }
    }

    [NodeValue(DisplayName = "Monitoring to Station 2 Trouble", Description = "", ReadOnly = true, Template = "Label")]
    public bool MonitoringToStation2Trouble
    {
        get { return mMonitoringToStation2Trouble; }
        private set
        {
            if (mMonitoringToStation2Trouble == value) return;
            mMonitoringToStation2Trouble = value;
            OnPropertyChanged("MonitoringToStation2Trouble");
        }
    }

    [NodeValue(DisplayName = "EEPROM or Access to Rtc Trouble", Description = "", ReadOnly = true, Template = "Label")]
    public bool EEPROMOrAccessToRtcTrouble
    {
        get { return mEEPROMOrAccessToRtcTrouble; }
        private set
        {
            if (mEEPROMOrAccessToRtcTrouble == value) return;
            mEEPROMOrAccessToRtcTrouble = value;
            OnPropertyChanged("EEPROMOrAccessToRtcTrouble");
        }
    }

    [NodeValue(DisplayName = "Rar Memory Trouble", Description = "", ReadOnly = true, Template = "Label")]
    public bool RarMemoryTrouble
    {
        get { return mRarMemoryTrouble; }
        private set
        {
            if (mRarMemoryTrouble == value) return;
            mRarMemoryTrouble = value;
            OnPropertyChanged("RarMemoryTrouble");
        }
    }

    [NodeValue(DisplayName = "Integra Main Panel Restart Memory", Description = "", ReadOnly = true, Template = "Label")]
    public bool IntegraMainPanelRestartMemory
    {
        get { return mIntegraMainPanelRestartMemory; }
        private set
        {
            if (mIntegraMainPanelRestartMemory == value) return;
            mIntegraMainPanelRestartMemory = value;
            OnPropertyChanged("IntegraMainPanelRestartMemory");
        }
    }
    
    #endregion

    #region Node Functions

    /// <summary>
    /// Calls the driver directly without the Connected check the command methods use, so it depends
    /// only on the driver existing.
    /// </summary>
    [NodeFunction(DisplayName = "Get events", Description = "")]
    public void GetEvents()
    {
        mDriver.GetEvents();       
    }
    #endregion

    #region Override Methods

    /// <summary>
    /// Assigns the initial connection settings: an empty address, port 7094 and the default PIN.
    /// Each assignment goes through its setter and raises a change notification.
    /// </summary>
    protected override void OnCreate()
    {
        base.OnCreate();
        IPAddress = "";
        Port = 7094;
        Password = "1111";
    }

    protected override void OnInit()
    {
        base.OnInit();
        // A new driver is created on every init and is handed this node.
        mDriver = new SatelDriver(this);
        // A node with no children gets all three folder nodes.
        if (Host.GetChildrenCount() == 0)
        {
            Host.AddSubnode("Partitions", new Partitions());
            Host.AddSubnode("Zones", new Zones());
            Host.AddSubnode("Outputs", new Outputs());
        }
        else
        {
            // On a node that already has children, only the Outputs folder is added if no child
            // has exactly that name. A missing Partitions or Zones folder is not recreated.
            if (!Host.GetChildren().Select(a => a.Name).Contains("Outputs"))         
                Host.AddSubnode("Outputs", new Outputs());           
        }

    }
    #endregion

    /// <summary>
    /// Every command method follows this shape. When Connected, it calls the driver with the stored
    /// Password and a one-element collection holding the given id. Otherwise it reports
    /// "[DeviceNotConnected]" through Host.Exception and sends nothing.
    /// </summary>
    public void ClearAlarm(int partitionId)
    {
        if (Connected) 
            mDriver.ClearAlarm(Password, [partitionId]);
        else
            Host.Exception("[DeviceNotConnected]");
    }

    public void Disarm(int partitionId)
    {
        if (Connected)
            mDriver.Disarm(Password, [partitionId]);
        else
            Host.Exception("[DeviceNotConnected]");
    }

    /// <summary>
    /// Same as Disarm, but it sends the caller's pin in place of the stored Password.
    /// </summary>
    public void DisarmWithPIN(int partitionId, string pin)
    {
        if (Connected)
            mDriver.Disarm(pin, [partitionId]);
        else
            Host.Exception("[DeviceNotConnected]");
    }

    /// <summary>
    /// The arm mode is passed through unchanged, together with a single partition id.
    /// </summary>
    public void Arm(ArmMode mode, int partitionId)
    {
        if (Connected)
            mDriver.Arm(mode, Password, [partitionId]);
        else
            Host.Exception("[DeviceNotConnected]");
    }

    /// <summary>
    /// Same as Arm, but it sends the caller's pin in place of the stored Password.
    /// </summary>
    public void ArmWithPIN(ArmMode mode, int partitionId, string pin)
    {
        if (Connected)
            mDriver.Arm(mode, pin, [partitionId]);
        else
            Host.Exception("[DeviceNotConnected]");
    }

    /// <summary>
    /// Uses a separate ForceArmMode enum and the ForceArm driver call rather than Arm.
    /// </summary>
    public void ForceArm(ForceArmMode mode, int partitionId)
    {
        if (Connected)
            mDriver.ForceArm(mode, Password, [partitionId]);
        else
            Host.Exception("[DeviceNotConnected]");
    }

    /// <summary>
    /// Reached from Zone.ZoneBypass with the zone's ZoneNumber, so the Connected check applies to
    /// zone functions too.
    /// </summary>
    public void BypassZones(int zoneId)
    {
        if (Connected)
            mDriver.BypassZones(Password, [zoneId]);
        else
            Host.Exception("[DeviceNotConnected]");
    }
    /// <summary>
    /// Counterpart of BypassZones, called from Zone.ZoneUnbypass.
    /// </summary>
    public void UnbypassZones(int zoneId)
    {
        if (Connected)
            mDriver.UnbypassZones(Password, [zoneId]);
        else
            Host.Exception("[DeviceNotConnected]");
    }

    /// <summary>
    /// Unlike the other commands, this passes the Output node itself instead of a number, along
    /// with the target state.
    /// </summary>
    public void SetOneOutput(bool state, Output output)
    {
        if (Connected)
            mDriver.SetOutputs(state, Password, [output]);
        else
            Host.Exception("[DeviceNotConnected]");
    }

    /// <summary>
    /// Asks the driver to switch the output by number. No target state is given, unlike
    /// SetOneOutput.
    /// </summary>
    public void ToggleOutput(int outputId)
    {
        if (Connected)
            mDriver.SwitchOutputs(Password, [outputId]);
        else
            Host.Exception("[DeviceNotConnected]");
    }

    /// <summary>
    /// Nothing is returned here. Output info is applied to nodes by OutputInfoReceived.
    /// </summary>
    public void GetOutputInfo(int outputId)
    {
        if (Connected)
            mDriver.GetOutputInfo(outputId);
        else
            Host.Exception("[DeviceNotConnected]");
    }

    /// <summary>
    /// Copies the system section of the first trouble block into the status properties. Every
    /// property is assigned on each call, but the setter guards mean only changed flags notify. For
    /// example, if only the AC flag goes from false to true, exactly one PropertyChanged for "AC"
    /// is raised.
    /// </summary>
    public void Troubles1Received(TroublePart1 trouble)
    {
        // All flags read below come from this one System object.
        var troubles = trouble.System;

        Out1 = troubles.Out1;
        Out2 = troubles.Out2;
        Out3 = troubles.Out3;
        Out4 = troubles.Out4;
        Kpd = troubles.Kpd;
        Ex1Ex2 = troubles.Ex1OrEx2;
        Battery = troubles.Batt;
        AC = troubles.Ac;
        Dt1 = troubles.Dt1;
        Dt2 = troubles.Dt2;
        Dtm = troubles.Dtm;
        Rtc = troubles.Rtc;
        NoDtr = troubles.NoDtrSignal;
        NoBattery = troubles.NoBattPressent;
        ExternalModemInitializationTrouble = troubles.ExternalModemInitTrouble;
        ExternalModemCommand = troubles.ExternalModelCommandTrouble;
        NoVoltageOnTelephoneLine = troubles.TelephoneNoVoltage;
        BadSignalOnTelephoneLine = troubles.TelephoneBadSignal;
        NoSignalOnTelephoneLine = troubles.TelephoneNoSignal;
        MonitoringToStation1Trouble = troubles.MonitoringStation1;
        MonitoringToStation2Trouble = troubles.MonitoringStation2;
        EEPROMOrAccessToRtcTrouble = troubles.EepromOrRtcTrouble;
        RarMemoryTrouble = troubles.RamMemoryTrouble;
        IntegraMainPanelRestartMemory = troubles.IntegraMainPanelRestartMemory;
    }

    public void Troubles2Received(TroublePart2 trouble) { }

    public void Troubles3Received(TroublePart3 trouble) { }

    public void Troubles4Received(TroublePart4 trouble) { }

    public void Troubles5Received(TroublePart5 trouble) { }

    public void Troubles6Received(TroublePart6 trouble) { }

    public void Troubles7Received(TroublePart7 trouble) { }

    public void DeviceInfoReceived(RenriLia.Satel.Driver.Data.DeviceInfo deviceInfo) { }    

    /// <summary>
    /// Scans every Output under this device and sets OutputFunction on each one whose OutputNumber
    /// equals the reported deviceNumber. If several outputs share that number, all are updated. If
    /// none matches, nothing changes. ToList materialises the sequence so ForEach can be used.
    /// </summary>
    public void OutputInfoReceived(OutputInfo outputInfo)
    {
        Outputs.ToList().ForEach(o =>
        {
            if (o.OutputNumber == outputInfo.deviceNumber)
                o.OutputFunction = outputInfo.outputFunction;
        });
    }
}

/// <summary>
/// Child node for one alarm zone. It holds the zone's state flags, sends bypass commands through
/// its Satel, and is updated by OnStatusReceived.
/// </summary>
[Serializable]
[NodeInfo(DisplayName = "Zone", Icon = "DeviceBinaryInput.svg", Description = "Contains values which represent states of the controlled zone, defined by the ZoneNumber property.", Info = "Alarm zone.", Parents = "RenriLia.Satel.Zones, RenriLia.Satel")]
public class Zone : NodeBase
{
    #region Variables

    /// <summary>
    /// Set in OnInit. It is null until then, so the node functions must not run before init.
    /// </summary>
    Satel mSatel;
    public string Name = "Zone";
    bool mOpen, mTamper, mAlarm, mTamperAlarm, mBypass, mNoViolationTrouble, mLongViolationTrouble, mIsolate;
    int mZoneNumber;

    #endregion

    #region Properties

    /// <summary>
    /// Panel zone number used both for commands and to identify this zone. It is set to 1 in
    /// OnCreate, and notifies on every assignment.
    /// </summary>
    [NodeSetting(DisplayName = "Zone Number", Description = "Number of the controlled partition.")]
    public int ZoneNumber
    {
        get { return mZoneNumber; }
        set
        {
            mZoneNumber = value;
            OnPropertyChanged("ZoneNumber");
        }
    }

    /// <summary>
    /// Zone state flags use the same equality-guarded private setter pattern as the Satel status
    /// properties. They are set only from OnStatusReceived.
    /// </summary>
    [NodeValue(DisplayName = "Open", Description = "", ReadOnly = true, Template = "Movement")]
    public bool Open
    {
        get { return mOpen; }
        private set
        {
            if (mOpen == value) return;
            mOpen = value;
            OnPropertyChanged("Open");
        }
    }

    [NodeValue(DisplayName = "Tamper", Description = "", ReadOnly = true, Template = "Alert")]
    public bool Tamper
    {
        get { return mTamper; }
        private set
        {
            if (mTamper == value) return;
            mTamper = value;
            OnPropertyChanged("Tamper");
        }
    }

    [NodeValue(DisplayName = "Alarm", Description = "", ReadOnly = true, Template = "Alert")]
    public bool Alarm
    {
        get { return mAlarm; }
        private set
        {
            if (mAlarm == value) return;
            mAlarm = value;
            OnPropertyChanged("Alarm");
        }
    }

    [NodeValue(DisplayName = "Tamper Alarm", Description = "", ReadOnly = true, Template = "Alert")]
    public bool TamperAlarm
    {
        get { return mTamperAlarm; }
        private set
        {
            if (mTamperAlarm == value) return;
            mTamperAlarm = value;
            OnPropertyChanged("TamperAlarm");
        }
    }

    [NodeValue(DisplayName = "Bypass", Description = "", ReadOnly = true, Template = "Label")]
    public bool Bypass
    {
        get { return mBypass; }
        private set
        {
            if (mBypass == value) return;
            mBypass = value;
            OnPropertyChanged("Bypass");
        }
    }

    [NodeValue(DisplayName = "Isolate", Description = "", ReadOnly = true, Template = "Label")]
    public bool Isolate
    {
        get { return mIsolate; }
        private set
        {
            if (mIsolate == value) return;
            mIsolate = value;
            OnPropertyChanged("Isolate");
        }
    }

    [NodeValue(DisplayName = "No Violation Trouble", Description = "", ReadOnly = true, Template = "Label")]
    public bool NoViolationTrouble
    {
        get { return mNoViolationTrouble; }
        private set
        {
            if (mNoViolationTrouble == value) return;
            mNoViolationTrouble = value;
            OnPropertyChanged("NoViolationTrouble");
        }
    }

    [NodeValue(DisplayName = "Long Violation Trouble", Description = "", ReadOnly = true, Template = "Label")]
    public bool LongViolationTrouble
    {
        get { return mLongViolationTrouble; }
        private set
        {
            if (mLongViolationTrouble == value) return;
            mLongViolationTrouble = value;
            OnPropertyChanged("LongViolationTrouble");
        }
    }

    #endregion

    #region Constructor

    /// <summary>
    /// Parameterless constructor for new nodes. ZoneNumber is defaulted in OnCreate.
    /// </summary>
    public Zone()
    { }

    /// <summary>
    /// Serialization constructor. The saved ZoneNumber is restored by the base class.
    /// </summary>
    public Zone(SerializationInfo info, StreamingContext context) : base(info, context)
    { }
    #endregion

    #region Node Functions

    /// <summary>
    /// Sends a bypass for this zone's number through Satel. When the panel is not connected, Satel
    /// reports the exception and no command goes out.
    /// </summary>
    [NodeFunction(DisplayName = "Bypass", Description = "")]
    public void ZoneBypass()
    {
        mSatel.BypassZones(ZoneNumber);
    }

    /// <summary>
    /// Reverses ZoneBypass through the same Satel path and Connected check.
    /// </summary>
    [NodeFunction(DisplayName = "Unbypass", Description = "")]
    public void ZoneUnbypass()
    {
        mSatel.UnbypassZones(ZoneNumber);
    }
    #endregion

    #region Override Methods

    /// <summary>
    /// New zones start at number 1. Several zones created without editing will share that number.
    /// </summary>
    protected override void OnCreate()
    {
        base.OnCreate();

        ZoneNumber = 1;
    }

    protected override void OnInit()
    {
        base.OnInit();
        // Expects the node tree Satel, then Zones folder, then Zone. If the grandparent's
        // NodeObject is not a Satel, the cast throws InvalidCastException, and a missing parent
        // throws NullReferenceException.
        mSatel = (Satel)Host.Parent.Parent.NodeObject;
    }
    #endregion

    /// <summary>
    /// Applies one reading to one flag. The int is cast to Reading without a range check, and codes
    /// not listed fall to default and are ignored. For example, a command equal to
    /// (int)Reading.ZonesTamper with state true sets Tamper, which notifies only if Tamper was
    /// false.
    /// </summary>
    public void OnStatusReceived(int command, bool state)
    {
        switch ((Reading)command)
        {
            case Reading.ZonesViolation:
                Open = state;
                break;
            case Reading.ZonesTamper:
                Tamper = state;
                break;
            case Reading.ZonesAlarm:
                Alarm = state;
                break;
            case Reading.ZonesTamperAlarm:
                TamperAlarm = state;
                break;
            case Reading.ZonesBypass:
                Bypass = state;
                break;
            case Reading.ZonesNoViolationTrouble:
                NoViolationTrouble = state;
                break;
            // This reading drives LongViolationTrouble.
            case Reading.PartitionsWithViolatedZones:
                LongViolationTrouble = state;
                break;
            case Reading.ZonesIsolate:
                Isolate = state;
                break;
            // Alarm-memory readings are accepted but change no property.
            case Reading.ZonesAlarmMemory:
            case Reading.ZonesTamperAlarmMemory:
            default:
                break;
        }
    }
}

/// <summary>
/// Folder node with no state of its own. Its type name is what Zone's Parents attribute names, and
/// Satel.OnInit creates it under each device.
/// </summary>
[Serializable]
[NodeInfo(DisplayName = "Zones", Icon = "BinaryInput.svg", Info = "Folder for Satel devices.", SystemNode = true)]
public class Zones : NodeBase
{
    public Zones()
    {
    }

    /// <summary>
    /// Serialization constructor that only passes the data to the base class.
    /// </summary>
    public Zones(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    { }
}
