/*
 * Defines the node types for one alarm panel's partitions and zones. The nodes mirror state
 * reported by an ancestor DSC node and pass commands back to it. At OnInit, Partition finds its
 * DSC ancestor and restores its saved values into the backing fields. Its On... callback methods
 * then update the state properties, and most of these setters raise a change notification only
 * when the value actually changes. Commands either set Status directly in demo mode or call the
 * parent with PartitionNumber. OnConvert on both Partition and Zone moves a node under a
 * Partitions or Zones folder beneath the DSC node when it sits anywhere else.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Obsolete;
using RenriLia.DSC.Common;

namespace RenriLia.DSC;

#region Hosted subnodes

/// <summary>
/// All state values have private or protected setters, so they change only through the callback
/// methods below, OnInit or demo-mode commands. IConvertValueName lets the host translate the old
/// value name "Partition" to "Status".
/// </summary>
[Serializable]
[NodeInfo(DisplayName = "Partition", Icon = "Partition.svg", Info = "Alarm partition.",
    Description = "AlarmPartition contains values which represent the state of monitored partition, defined by the PartitionNumber setting.",
    Controls = "RenriLia.DSC.Controls.AlarmPartition, RenriLia.DSC;" +
               "RenriLia.DSC.Controls.AlarmPartitionLabel, RenriLia.DSC",
    Parents = "RenriLia.DSC.Partitions, RenriLia.DSC")]
public class Partition : NodeBase, IConvertValueName
{
    #region Constructors

    public Partition() { }

    public Partition(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

    #endregion


    #region Private fields

    /// <summary>
    /// Assigned in OnInit. Every command method dereferences it, so commands depend on OnInit
    /// having run.
    /// </summary>
    private DSC mParent;
    /// <summary>
    /// Backing field for Connected. Unlike the other values, it is not restored in OnInit, and its
    /// property is marked PersistToDatabase = false.
    /// </summary>
    private bool mConnected;

    #endregion


    #region Public properties

    /// <summary>
    /// The setter notifies even when the value is unchanged. Every non-demo arm or disarm command
    /// sends this number to the parent to pick the partition.
    /// </summary>
    [NodeSetting(DisplayName = "Partition Number", Description = "Number of the controlled partition.")]
    public int PartitionNumber
    {
        get => mPartitionNumber;
        set
        {
            mPartitionNumber = value;
            OnPropertyChanged("PartitionNumber");
        }
    }

    private int mPartitionNumber;

    /// <summary>
    /// Read by Disarm, which sends it only when it has at least four characters. OnCreate sets it
    /// to an empty string, so Disarm does nothing outside demo mode until a code is configured.
    /// </summary>
    [NodeSetting(DisplayName = "Disarm Code", Description = "PIN code for disarming with Disarm function from tasks.",
        PasswordField = true)]
    public string DisarmCode
    {
        get => mDisarmCode;
        set
        {
            mDisarmCode = value;
            OnPropertyChanged("DisarmCode");
        }
    }

    private string mDisarmCode;

    /// <summary>
    /// On a real change, the setter raises "Status" and then sets StatusName to the enum's name,
    /// which raises a second notification. For example, Ready to Away raises Status and then
    /// StatusName "Away". Assigning the current state again raises nothing.
    /// </summary>
    [NodeValue(DisplayName = "Status", Description = "State of monitored partition.", ReadOnly = true)]
    public PartitionState Status
    {
        get => mStatus;
        private set
        {
            if (mStatus == value) return;
            mStatus = value;
            OnPropertyChanged("Status");
            StatusName = mStatus.ToString();
        }
    }

    private PartitionState mStatus;

    [NodeValue(Hidden = true)]
    public string StatusName
    {
        get => mStatusName;
        private set
        {
            if (mStatusName == value) return;
            mStatusName = value;
            OnPropertyChanged("StatusName");
        }
    }

    private string mStatusName;

    [NodeValue(Hidden = true, PersistToDatabase = false)]
    public bool Connected
    {
        get => mConnected;
        set
        {
            if (mConnected == value) return;
            mConnected = value;
            OnPropertyChanged("Connected");
        }
    }

    [NodeValue(DisplayName = "In Alarm", Template = "Alert")]
    public bool InAlarm
    {
        get => mInAlarm;
        private set
        {
            if (mInAlarm == value) return;
            mInAlarm = value;
            OnPropertyChanged("InAlarm");
        }
    }

    private bool mInAlarm;

    /// <summary>
    /// Has no setter or field. It is recomputed on each read, so the ArmedAway and ArmedStay
    /// setters both raise "Armed" to refresh anything bound to it.
    /// </summary>
    [NodeValue(DisplayName = "Armed", Template = "Label")]
    public bool Armed => ArmedAway || ArmedStay;

    [NodeValue(DisplayName = "Away", Template = "Label")]
    public bool ArmedAway
    {
        get => mArmedAway;
        private set
        {
            if (mArmedAway == value) return;
            mArmedAway = value;
            OnPropertyChanged("Armed");
            OnPropertyChanged("ArmedAway");
        }
    }

    private bool mArmedAway;

    [NodeValue(DisplayName = "Stay", Template = "Label")]
    public bool ArmedStay
    {
        get => mArmedStay;
        private set
        {
            if (mArmedStay == value) return;
            mArmedStay = value;
            OnPropertyChanged("Armed");
            OnPropertyChanged("ArmedStay");
        }
    }

    private bool mArmedStay;

    [NodeValue(DisplayName = "Exit Delay", Template = "Label")]
    public bool ExitDelayInProgress
    {
        get => mExitDelayInProgress;
        private set
        {
            if (mExitDelayInProgress == value) return;
            mExitDelayInProgress = value;
            OnPropertyChanged("ExitDelayInProgress");
        }
    }

    private bool mExitDelayInProgress;

    [NodeValue(DisplayName = "Entry Delay", Template = "Label")]
    public bool EntryDelayInProgress
    {
        get => mEntryDelayInProgress;
        private set
        {
            if (mEntryDelayInProgress == value) return;
            mEntryDelayInProgress = value;
            OnPropertyChanged("EntryDelayInProgress");
        }
    }

    private bool mEntryDelayInProgress;

    [NodeValue(DisplayName = "Disarmed", Template = "Label")]
    public bool Disarmed
    {
        get => mDisarmed;
        private set
        {
            if (mDisarmed == value) return;
            mDisarmed = value;
            OnPropertyChanged("Disarmed");
        }
    }

    private bool mDisarmed;

    [NodeValue(DisplayName = "Ready", Template = "Label")]
    public bool Ready
    {
        get => mReady;
        private set
        {
            if (mReady == value) return;
            mReady = value;
            OnPropertyChanged("Ready");
        }
    }

    private bool mReady;

    [NodeValue(DisplayName = "Keypad Lockout", Template = "Label")]
    public bool KeypadLockout
    {
        get => mKeypadLockout;
        private set
        {
            if (mKeypadLockout == value) return;
            mKeypadLockout = value;
            OnPropertyChanged("KeypadLockout");
        }
    }

    private bool mKeypadLockout;

    [NodeValue(DisplayName = "Trouble Status", Description = "Trouble status of monitored partition.",
        Template = "Alert")]
    public bool TroubleStatus
    {
        get => mTroubleStatus;
        private set
        {
            if (mTroubleStatus == value) return;
            mTroubleStatus = value;
            OnPropertyChanged("TroubleStatus");
        }
    }

    private bool mTroubleStatus;

    /// <summary>
    /// The setter notifies even for the same user ID, so a repeated opening by user 5 still raises
    /// a change. UserClosing behaves the same way.
    /// </summary>
    [NodeValue(DisplayName = "User Opening", Description = "ID of last user to disarm the partition (UserOpening event).",
        Template = "Label")]
    public int UserOpening
    {
        get => mUserOpening;
        protected set
        {
            mUserOpening = value;
            OnPropertyChanged("UserOpening");
        }
    }

    private int mUserOpening;

    [NodeValue(DisplayName = "User Closing", Description = "ID of last user to arm the partition (UserOpening event).",
        Template = "Label")]
    public int UserClosing
    {
        get => mUserClosing;
        protected set
        {
            mUserClosing = value;
            OnPropertyChanged("UserClosing");
        }
    }

    private int mUserClosing;

    #endregion


    #region Public methods

    /// <summary>
    /// In demo mode only Status changes, and flags such as ArmedAway stay as they are. Otherwise no
    /// property is touched here; they change when OnPartitionAway is called. Stay follows the same
    /// pattern.
    /// </summary>
    [NodeFunction(DisplayName = "Away", Description = "Sets the partition to away mode.")]
    public void Away()
    {
        if (mParent.DemoMode) Status = PartitionState.Away;
        else mParent.Away(PartitionNumber);
    }

    [NodeFunction(DisplayName = "Stay", Description = "Sets the partition to stay mode.")]
    public void Stay()
    {
        if (mParent.DemoMode) Status = PartitionState.Stay;
        else mParent.Stay(PartitionNumber);
    }

    /// <summary>
    /// Demo mode sets Status to Disarmed and returns before any code check. Otherwise the stored
    /// DisarmCode is sent only if it has at least four characters: for example, "12" is silently
    /// ignored, while "1234" goes to the parent with PartitionNumber.
    /// </summary>
    [NodeFunction(DisplayName = "Disarm", Description = "Sets the partition to disarm mode. DisarmCode must be set to use this function.")]
    public void Disarm()
    {
        if (mParent.DemoMode)
        {
            Status = PartitionState.Disarmed;
            return;
        }

        if (DisarmCode.Length >= 4)
        {
            mParent.Disarm(PartitionNumber, DisarmCode);
        }
    }

    /// <summary>
    /// Same flow as Disarm, but uses the caller-supplied code instead of DisarmCode, with the same
    /// four-character minimum.
    /// </summary>
    [NodeFunction(Hidden = true)]
    public void DisarmWithPIN(string code)
    {
        if (mParent.DemoMode)
        {
            Status = PartitionState.Disarmed;
            return;
        }

        if (code.Length >= 4)
        {
            mParent.Disarm(PartitionNumber, code);
        }
    }

    /// <summary>
    /// Forwarded to the parent without PartitionNumber and without a demo-mode check. The three
    /// panic functions below behave the same way.
    /// </summary>
    [NodeFunction(Hidden = true)]
    public void SendVirtualKey(string key)
    {
        mParent.SendVirtualKey(key); 
    }

    [NodeFunction(DisplayName = "Fire Panic Alarm", Description = "Triggers the fire panic alarm.")]
    public void FirePanicAlarm()
    {
        mParent.FirePanicAlarm();
    }

    [NodeFunction(DisplayName = "Police Panic Alarm", Description = "Triggers the police panic alarm.")]
    public void PolicePanicAlarm()
    {
        mParent.PolicePanicAlarm();
    }

    [NodeFunction(DisplayName = "Ambulance Panic Alarm", Description = "Triggers the ambulance panic alarm.")]
    public void AmbulancePanicAlarm()
    {
        mParent.AmbulancePanicAlarm();
    }

    #endregion


    #region Node override

    /// <summary>
    /// Defaults for a newly created node. mStatus is assigned directly, so no Status notification
    /// fires and StatusName is not set here.
    /// </summary>
    protected override void OnCreate()
    {
        base.OnCreate();
        PartitionNumber = 1;
        DisarmCode = "";
        mStatus = PartitionState.Unknown;
    }

    protected override void OnInit()
    {
        base.OnInit();

        // The parent lookup comes first so that commands have a target. The cast expects a DSC
        // ancestor to exist.
        mParent = (DSC)Host.GetParentObject(typeof(DSC));
        // The saved values are written straight into the backing fields, so restoring them raises
        // no change notifications and does not recompute StatusName. Each call passes the current
        // field as the fallback, and each cast assumes the saved value has the field's type.
        mStatus = (PartitionState)Host.GetSavedValue("Status", mStatus);
        mInAlarm = (bool)Host.GetSavedValue("InAlarm", mInAlarm);
        mArmedAway = (bool)Host.GetSavedValue("ArmedAway", mArmedAway);
        mArmedStay = (bool)Host.GetSavedValue("ArmedStay", mArmedStay);
        mExitDelayInProgress = (bool)Host.GetSavedValue("ExitDelayInProgress", mExitDelayInProgress);
        mEntryDelayInProgress = (bool)Host.GetSavedValue("EntryDelayInProgress", mEntryDelayInProgress);
        mDisarmed = (bool)Host.GetSavedValue("Disarmed", mDisarmed);
        mReady = (bool)Host.GetSavedValue("Ready", mReady);
        mKeypadLockout = (bool)Host.GetSavedValue("KeypadLockout", mKeypadLockout);
        mTroubleStatus = (bool)Host.GetSavedValue("TroubleStatus", mTroubleStatus);
        // Unlike the flags above, these two are restored through their setters, so each raises a
        // notification during init.
        UserOpening = (int)Host.GetSavedValue("UserOpening", UserOpening);
        UserClosing = (int)Host.GetSavedValue("UserClosing", UserClosing);
    }

    /// <summary>
    /// If the node's parent is not a Partitions folder, the node moves to the DSC ancestor's path
    /// plus "\Partitions". For example, an ancestor at path P gives P\Partitions. -1 is passed
    /// through to Move as it is.
    /// </summary>
    public override void OnConvert()
    {
        base.OnConvert();

        if (Host.Parent.NodeObject is not Partitions)
        {
            var parent = Host.GetParentNode(typeof(DSC));
            Host.Move(parent.Path + "\\" + "Partitions", -1);
        }
    }
    #endregion


    #region Public callback methods

    /// <summary>
    /// true sets Status to Ready and Ready to true; false sets NotReady and false. Status is set
    /// first, so its notifications precede Ready's.
    /// </summary>
    public void OnPartitionReady(bool value)
    {
        Status = value ? PartitionState.Ready : PartitionState.NotReady;
        Ready = value;
    }

    /// <summary>
    /// Clears Disarmed and ExitDelayInProgress and sets ArmedAway. ArmedStay is left as it is; only
    /// OnPartitionDisarmed clears both armed flags.
    /// </summary>
    public void OnPartitionAway()
    {
        Status = PartitionState.Away;
        Disarmed = false;
        ExitDelayInProgress = false;
        ArmedAway = true;
    }

    public void OnPartitionStay()
    {
        Status = PartitionState.Stay;
        Disarmed = false;
        ExitDelayInProgress = false;
        ArmedStay = true;
    }

    /// <summary>
    /// Behaves exactly like OnPartitionAway, so the no-delay variant leaves no separate trace in
    /// the values. The same holds for the Stay pair.
    /// </summary>
    public void OnPartitionAwayNoDelay()
    {
        OnPartitionAway();
    }

    public void OnPartitionStayNoDelay()
    {
        OnPartitionStay();
    }

    /// <summary>
    /// InAlarm is cleared only by OnPartitionDisarmed.
    /// </summary>
    public void OnPartitionInAlarm()
    {
        Status = PartitionState.InAlarm;
        InAlarm = true;
    }

    /// <summary>
    /// Resets the alarm, armed, entry-delay and lockout flags and marks the partition disarmed.
    /// Ready, TroubleStatus and ExitDelayInProgress are not touched here.
    /// </summary>
    public void OnPartitionDisarmed()
    {
        Status = PartitionState.Disarmed;
        InAlarm = false;
        ArmedAway = false;
        ArmedStay = false;
        EntryDelayInProgress = false;
        KeypadLockout = false;
        Disarmed = true;
    }

    /// <summary>
    /// The flag stays true until OnPartitionAway or OnPartitionStay clears it.
    /// </summary>
    public void OnPartitionExitDelayInProgress()
    {
        Status = PartitionState.ExitDelayInProgress;
        ExitDelayInProgress = true;
    }

    /// <summary>
    /// The flag stays true until OnPartitionDisarmed clears it.
    /// </summary>
    public void OnPartitionEntryDelayInProgress()
    {
        Status = PartitionState.EntryDelayInProgress;
        EntryDelayInProgress = true;
    }

    /// <summary>
    /// Changes only the flag and leaves Status as it is. OnPartitionDisarmed clears it.
    /// </summary>
    public void OnPartitionKeypadLockOut()
    {
        KeypadLockout = true;
    }

    /// <summary>
    /// Changes only Status; every boolean flag keeps its previous value.
    /// </summary>
    public void OnPartitionInvalidAccessCode()
    {
        Status = PartitionState.InvalidAccessCode;
    }

    public void OnPartitionUserOpening(int user)
    {
        UserOpening = user;
    }

    public void OnPartitionUserClosing(int user)
    {
        UserClosing = user;
    }

    public void OnPartitionTrouble(bool trouble)
    {
        TroubleStatus = trouble;
    }

    #endregion

    /// <summary>
    /// Only the exact name "Partition" is mapped, to "Status"; any other name is returned
    /// unchanged.
    /// </summary>
    public string ConvertValueName(string name)
    {
        if (name == "Partition") return "Status";
        return name;
    }
}
#endregion

/// <summary>
/// Folder node that Partition.OnConvert moves partitions into. It adds nothing beyond NodeBase.
/// </summary>
[Serializable]
[NodeInfo(DisplayName = "Partitions", Icon = "Partitions.svg", Info = "Folder for DSC devices.", SystemNode = true)]
public class Partitions : NodeBase
{
    public Partitions() { }

    public Partitions(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }
}

/// <summary>
/// Holds flags for one zone, set only by its callbacks or OnInit. It keeps no parent reference and
/// exposes no commands.
/// </summary>
[Serializable]
[NodeInfo(DisplayName = "Zone", Icon = "DeviceBinaryInput.svg", Info = "Alarm zone.",
    Description = "Contains values which represent states of the controlled zone, defined by the ZoneNumber property.",
    Parents = "RenriLia.DSC.Zones, RenriLia.DSC")]
public class Zone : NodeBase
{
    #region Constructors

    public Zone() { }

    public Zone(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

    #endregion


    #region Public properties

    /// <summary>
    /// The setter notifies even when the value is unchanged. OnCreate sets it to 1.
    /// </summary>
    [NodeSetting(DisplayName = "Zone Number", Description = "Number of the controlled zone.")]
    public int ZoneNumber
    {
        get => mZoneNumber;
        set
        {
            mZoneNumber = value;
            OnPropertyChanged("ZoneNumber");
        }
    }

    private int mZoneNumber;

    [NodeValue(DisplayName = "Open", Description = "Value is true when the zone is opened (movement is detected) and false if the zone is closed (no movement detection).", Template = "Alert", ReadOnly = true)]
    public bool Value
    {
        get => mValue;
        private set
        {
            if (mValue == value) return;
            mValue = value;
            OnPropertyChanged("Value");
        }
    }

    private bool mValue;

    [NodeValue(DisplayName = "Alarm", Description = "ZoneAlarm is true when the partition containing this zone is armed and zone detects movement. ZoneAlarm is reset to false when partition is disarmed.",
        Template = "Alert", ReadOnly = true)]
    public bool ZoneAlarm
    {
        get => mZoneAlarm;
        private set
        {
            if (mZoneAlarm == value) return;
            mZoneAlarm = value;
            OnPropertyChanged("ZoneAlarm");
        }
    }

    private bool mZoneAlarm;

    [NodeValue(DisplayName = "Tamper", Description = "Zone's tamper state. ZoneTamper is true when the partition containing this zone is armed and zone detects tamper alarm.", Template = "Alert", ReadOnly = true)]
    public bool ZoneTamper
    {
        get => mZoneTamper;
        private set
        {
            if (mZoneTamper == value) return;
            mZoneTamper = value;
            OnPropertyChanged("ZoneTamper");
        }
    }

    private bool mZoneTamper;

    [NodeValue(DisplayName = "Fault", Description = "When the zone is in fault state this field is set to true.",
        Template = "Alert", ReadOnly = true)]
    public bool ZoneFault
    {
        get => mZoneFault;
        private set
        {
            if (mZoneFault == value) return;
            mZoneFault = value;
            OnPropertyChanged("ZoneFault");
        }
    }

    private bool mZoneFault;

    [NodeValue(DisplayName = "Low Battery", Description = "When a wireless zone has low battery this field is set to true.",
        Template = "Alert", ReadOnly = true)]
    public bool WirelessZoneLowBattery
    {
        get => mWirelessZoneLowBattery;
        private set
        {
            if (mWirelessZoneLowBattery == value) return;
            mWirelessZoneLowBattery = value;
            OnPropertyChanged("WirelessZoneLowBattery");
        }
    }

    private bool mWirelessZoneLowBattery;
    #endregion


    #region Node override

    protected override void OnCreate()
    {
        base.OnCreate();
        ZoneNumber = 1;
    }

    /// <summary>
    /// The five flags are restored directly into their fields, so init raises no notifications.
    /// </summary>
    protected override void OnInit()
    {
        base.OnInit();

        mValue = (bool)Host.GetSavedValue("Value", mValue);
        mZoneAlarm = (bool)Host.GetSavedValue("ZoneAlarm", mZoneAlarm);
        mZoneTamper = (bool)Host.GetSavedValue("ZoneTamper", mZoneTamper);
        mZoneFault = (bool)Host.GetSavedValue("ZoneFault", mZoneFault);
        mWirelessZoneLowBattery = (bool)Host.GetSavedValue("WirelessZoneLowBattery", mWirelessZoneLowBattery);
    }

    /// <summary>
    /// Same relocation as Partition.OnConvert, but into the DSC ancestor's "\Zones" folder.
    /// </summary>
    public override void OnConvert()
    {
        base.OnConvert();

        if (Host.Parent.NodeObject is not Zones)
        {
            var parent = Host.GetParentNode(typeof(DSC));
            Host.Move(parent.Path + "\\" + "Zones", -1);
        }
    }

    #endregion


    #region Public callback methods

    /// <summary>
    /// Each callback hands its value to a setter that notifies only on change: for example, two
    /// calls to OnZoneOpen(true) raise "Value" once.
    /// </summary>
    public void OnZoneOpen(bool value)
    {
        Value = value;
    }

    public void OnZoneAlarm(bool value)
    {
        ZoneAlarm = value;
    }

    public void OnZoneTamper(bool value)
    {
        ZoneTamper = value;
    }

    public void OnZoneFault(bool value)
    {
        ZoneFault = value;
    }

    public void OnZoneLowBattery(bool value)
    {
        WirelessZoneLowBattery = value;
    }

    #endregion
}
