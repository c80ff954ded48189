using System;
using System.Runtime.Serialization;
using BOSCommon;
using BOSCommon.Log.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.Paradox.Common;
using RenriLia.Paradox.Driver.Data;

namespace RenriLia.Paradox
{
    // Partition is a class that represents the on-device object with the PartitionNumber attribute.
    // At runtime instance of Partition is represented as a node on the project tree, through which we can access methods that are defined in underlying driver (DC).
    [Serializable]
    [NodeInfo(DisplayName = "Partition", Info = "AlarmPartition contains values which represent the state of monitored partition, defined by the PartitionNumber setting.", Icon = "Partition.svg",
        Controls = "RenriLia.Paradox.Controls.AlarmPartition, RenriLia.Paradox;RenriLia.Paradox.Controls.AlarmPartitionLabel, RenriLia.Paradox",
        Parents = "RenriLia.Paradox.Partitions, RenriLia.Paradox")]
    public class Partition : NodeBase
    {
        #region Private Fields

        private Paradox mParadox = null;
        private bool mConnected = false;
        private PartitionState mStatus;
        private string mStatusName;
        private int mPartitionNumber;
        private bool mArmed = false;
        private bool mStayArmed = false;
        private bool mInstantArmed = false;
        private bool mForceArmed = false;
        private bool mStrobeAlarm = false;
        private bool mEntryDelay = false;
        private bool mExitDelay = false;
        private bool mTrouble = false;
        private bool mInProgramming = false;
        private bool mReady;
        private bool mFireAlarm = false;
        private bool mAudibleAlarm = false;
        private bool mSilentAlarm = false;
        private bool mAlarm = false;
        private bool mKeypadLockout = false;

        #endregion Private Fields

        #region Constructors

        public Partition()
        { }

        public Partition(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion Constructors

        #region Events

        protected override void OnCreate()
        {
            base.OnCreate();
            // New partitions default to number 1. Give each partition a distinct number, or
            // several nodes will follow the same area.
            PartitionNumber = 1;
        }
        #endregion Events

        #region Properties

        /// <summary>
        /// Number of the controlled partition.
        /// </summary>
        [NodeSetting(DisplayName = "Partition Number", Description = "Number of the controlled partition.")]
        public int PartitionNumber
        {
            get
            {
                return mPartitionNumber;
            }
            set
            {
                mPartitionNumber = value;
                OnPropertyChanged(nameof(PartitionNumber));
            }
        }

        /// <summary>
        /// Visual indication of being connected to device.
        /// </summary>
        [NodeValue(Hidden = true, PersistToDatabase = false)]
        public bool Connected
        {
            get { return mConnected; }
            set
            {
                // Property changes are raised only on real changes, so repeated status updates do
                // not flood bindings.
                if (mConnected != value)
                {
                    mConnected = value;
                    OnPropertyChanged(nameof(Connected));
                }
            }
        }

        /// <summary>
        /// State of monitored partition.
        /// </summary>
        [NodeValue(DisplayName = "Status", Description = "State of monitored partition.", ReadOnly = true, PersistToDatabase = false)]
        public PartitionState Status
        {
            get
            {
                return mStatus;
            }
            private set
            {
                if (mStatus != value)
                {
                    mStatus = value;
                    OnPropertyChanged("Status");
                    // StatusName follows every change of Status, so it only needs to be set here.
                    StatusName = mStatus.ToString();
                }
            }
        }

        [NodeValue(Hidden = true)]
        public string StatusName
        {
            get
            {
                return mStatusName;
            }
            private set
            {
                if (mStatusName != value)
                {
                    mStatusName = value;
                    OnPropertyChanged("StatusName");
                }
            }
        }

        /// <summary>
        /// Alarm status of monitored partition.
        /// </summary>
        [NodeValue(DisplayName = "Alarm", Description = "", ReadOnly = true, Template = "Alert")]
        public bool Alarm
        {
            get
            {
                return mAlarm;
            }
            private set
            {
                if (mAlarm != value)
                {
                    mAlarm = value;
                    OnPropertyChanged("Alarm");
                }
            }
        }

        /// <summary>
        /// Strobe alarm status of monitored partition.
        /// </summary>
        [NodeValue(DisplayName = "Strobe Alarm", Description = "", ReadOnly = true, Template = "Alert")]
        public bool StrobeAlarm
        {
            get
            {
                return mStrobeAlarm;
            }
            private set
            {
                if (mStrobeAlarm != value)
                {
                    mStrobeAlarm = value;
                    OnPropertyChanged("StrobeAlarm");
                }
            }
        }

        /// <summary>
        /// Silent alarm status of monitored partition.
        /// </summary>
        [NodeValue(DisplayName = "Silent Alarm", Description = "", ReadOnly = true, Template = "Alert")]
        public bool SilentAlarm
        {
            get
            {
                return mSilentAlarm;
            }
            private set
            {
                if (mSilentAlarm != value)
                {
                    mSilentAlarm = value;
                    OnPropertyChanged("SilentAlarm");
                }
            }
        }

        /// <summary>
        /// Audible alarm status of monitored partition.
        /// </summary>
        [NodeValue(DisplayName = "Audible Alarm", Description = "", ReadOnly = true, Template = "Alert")]
        public bool AudibleAlarm
        {
            get
            {
                return mAudibleAlarm;
            }
            private set
            {
                if (mAudibleAlarm != value)
                {
                    mAudibleAlarm = value;
                    OnPropertyChanged("AudibleAlarm");
                }
            }
        }

        /// <summary>
        /// Fire alarm status of monitored partition.
        /// </summary>
        [NodeValue(DisplayName = "Fire Alarm", Description = "", ReadOnly = true, Template = "Alert")]
        public bool FireAlarm
        {
            get
            {
                return mFireAlarm;
            }
            private set
            {
                if (mFireAlarm != value)
                {
                    mFireAlarm = value;
                    OnPropertyChanged("FireAlarm");
                }
            }
        }

        /// <summary>
        /// Armed status of monitored partition.
        /// </summary>
        [NodeValue(DisplayName = "Armed", ReadOnly = true, Template = "Label")]
        public bool Armed
        {
            get
            {
                return mArmed;
            }
            private set
            {
                if (mArmed != value)
                {
                    mArmed = value;
                    OnPropertyChanged("Armed");
                }
            }
        }

        /// <summary>
        /// Stay armed status of monitored partition.
        /// </summary>
        [NodeValue(DisplayName = "Stay Armed", ReadOnly = true, Template = "Label")]
        public bool StayArmed
        {
            get
            {
                return mStayArmed;
            }
            private set
            {
                if (mStayArmed != value)
                {
                    mStayArmed = value;
                    OnPropertyChanged("StayArmed");
                }
            }
        }

        /// <summary>
        /// Instant armed status of monitored partition.
        /// </summary>
        [NodeValue(DisplayName = "Instant Armed", ReadOnly = true, Template = "Label")]
        public bool InstantArmed
        {
            get
            {
                return mInstantArmed;
            }
            private set
            {
                if (mInstantArmed != value)
                {
                    mInstantArmed = value;
                    OnPropertyChanged("InstantArmed");
                }
            }
        }

        /// <summary>
        /// Force armed status of monitored partition.
        /// </summary>
        [NodeValue(DisplayName = "Force Armed", ReadOnly = true, Template = "Label")]
        public bool ForceArmed
        {
            get
            {
                return mForceArmed;
            }
            private set
            {
                if (mForceArmed != value)
                {
                    mForceArmed = value;
                    OnPropertyChanged("ForceArmed");
                }
            }
        }

        /// <summary>
        /// Exit delay status of monitored partition.
        /// </summary>
        [NodeValue(DisplayName = "Exit Delay", ReadOnly = true, Template = "Label")]
        public bool ExitDelay
        {
            get
            {
                return mExitDelay;
            }
            private set
            {
                if (mExitDelay != value)
                {
                    mExitDelay = value;
                    OnPropertyChanged("ExitDelay");
                }
            }
        }

        /// <summary>
        /// Entry delay status of monitored partition.
        /// </summary>
        [NodeValue(DisplayName = "Entry Delay", ReadOnly = true, Template = "Label")]
        public bool EntryDelay
        {
            get
            {
                return mEntryDelay;
            }
            private set
            {
                if (mEntryDelay != value)
                {
                    mEntryDelay = value;
                    OnPropertyChanged("EntryDelay");
                }
            }
        }

        /// <summary>
        /// Trouble status of monitored partition.
        /// </summary>
        [NodeValue(DisplayName = "Trouble", Description = "Trouble status of monitored partition.", ReadOnly = true, Template = "Alert")]
        public bool Trouble
        {
            get
            {
                return mTrouble;
            }
            private set
            {
                if (mTrouble != value)
                {
                    mTrouble = value;
                    OnPropertyChanged("Trouble");
                }
            }
        }

        /// <summary>
        /// In programming status of monitored partition.
        /// </summary>
        [NodeValue(DisplayName = "In Programming", Description = "", ReadOnly = true, Template = "Label")]
        public bool InProgramming
        {
            get
            {
                return mInProgramming;
            }
            private set
            {
                if (mInProgramming != value)
                {
                    mInProgramming = value;
                    OnPropertyChanged("InProgramming");
                }
            }
        }

        /// <summary>
        /// Keypad lockout status of monitored partition.
        /// </summary>
        [NodeValue(DisplayName = "Keypad Lockout", Description = "", ReadOnly = true, Template = "Label")]
        public bool KeypadLockout
        {
            get
            {
                return mKeypadLockout;
            }
            private set
            {
                if (mKeypadLockout != value)
                {
                    mKeypadLockout = value;
                    OnPropertyChanged("KeypadLockout");
                }
            }
        }

        /// <summary>
        /// Ready status of monitored partition.
        /// </summary>
        [NodeValue(DisplayName = "Ready", Description = "", ReadOnly = true, Template = "Label")]
        public bool Ready
        {
            get
            {
                return mReady;
            }
            private set
            {
                if (mReady != value)
                {
                    mReady = value;
                    OnPropertyChanged("Ready");
                }
            }
        }

        #endregion Properties

        #region Functions

        /// <summary>
        /// This method is used for the everyday arming of your system. All zones within the protected area must be closed to Regular arm the system.
        /// </summary>
        [NodeFunction(DisplayName = "Regular Arming", Description = "This method is used for the everyday arming of your system. All zones within the protected area must be closed to Regular arm the system.")]
        public void ArmRegular()
        {
            // check the ready flag
            if (!Ready)
            {
                Host.Message(MessageType.Warning, "[PartitionNotReady]");
                return;
            }
            // arm it
            mParadox.Arm(PartitionNumber, mParadox.PIN, ArmType.Regular);
        }

        /// <summary>
        /// This method is used for the everyday arming of your system. All zones within the protected area must be closed to Regular arm the system.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void ArmRegularWithPIN(string pin)
        {
            // check the ready flag
            if (!Ready)
            {
                Host.Message(MessageType.Warning, "[PartitionNotReady]");
                return;
            }
            // A null or empty PIN, or a partition that is already armed, makes this call do
            // nothing without any message. Only the not-ready case produces a warning.
            if (!String.IsNullOrEmpty(pin) && !Armed)
            {
                // arm it
                mParadox.Arm(PartitionNumber, pin, ArmType.Regular);
            }
        }

        /// <summary>
        /// Stay arming will partially arm your system to permit you to remain in your home or officeby arming the outer zones(perimeter) of the protected area(i.e.doors and windows).
        /// </summary>
        [NodeFunction(DisplayName = "Stay Arming", Description = "Stay arming will partially arm your system to permit you to remain in your home or officeby arming the outer zones(perimeter) of the protected area(i.e.doors and windows).")]
        public void ArmStay()
        {
            // check the ready flag
            if (!Ready)
            {
                Host.Message(MessageType.Warning, "[PartitionNotReady]");
                return;
            }
            // arm it
            mParadox.Arm(PartitionNumber, mParadox.PIN, ArmType.Stay);
        }

        /// <summary>
        /// Stay arming will partially arm your system to permit you to remain in your home or officeby arming the outer zones(perimeter) of the protected area(i.e.doors and windows).
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void ArmStayWithPIN(string pin)
        {
            // check the ready flag
            if (!Ready)
            {
                Host.Message(MessageType.Warning, "[PartitionNotReady]");
                return;
            }
            if (!String.IsNullOrEmpty(pin) && !Armed)
            {
                // arm it
                mParadox.Arm(PartitionNumber, pin, ArmType.Stay);
            }
        }

        /// <summary>
        /// Force arming allows you to quickly arm your system when zones are open. However,once the open zone is closed, your system will then arm that zone as well.
        /// </summary>
        [NodeFunction(DisplayName = "Force Arming", Description = "Force arming allows you to quickly arm your system when zones are open. However,once the open zone is closed, your system will then arm that zone as well.")]
        public void ArmForce()
        {
            // check if the partition is armed, if then do not arm it
            if (Armed)
            {
                return;
            }
            // arm it
            mParadox.Arm(PartitionNumber, mParadox.PIN, ArmType.Force);
        }

        /// <summary>
        /// Force arming allows you to quickly arm your system when zones are open. However,once the open zone is closed, your system will then arm that zone as well.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void ArmForceWithPIN(string pin)
        {
            // check if the partition is armed, if then do not arm it
            if (String.IsNullOrEmpty(pin) || Armed)
            {
                return;
            }
            // arm it
            mParadox.Arm(PartitionNumber, pin, ArmType.Force);
        }

        /// <summary>
        /// This feature is the same as Stay arming except that there is no Entry Delay. Therefore,any armed zone that is breached will immediately generate an alarm.
        /// </summary>
        [NodeFunction(DisplayName = "Instant Arming", Description = "This feature is the same as Stay arming except that there is no Entry Delay. Therefore,any armed zone that is breached will immediately generate an alarm.")]
        public void ArmInstant()
        {
            // check the ready flag
            if (!Ready)
            {
                Host.Message(MessageType.Warning, "[PartitionNotReady]");
                return;
            }
            // check if the partition is armed, if then do not arm it
            if (Armed)
            {
                return;
            }
            // arm it
            mParadox.Arm(PartitionNumber, mParadox.PIN, ArmType.Instant);
        }

        /// <summary>
        /// This feature is the same as Stay arming except that there is no Entry Delay. Therefore,any armed zone that is breached will immediately generate an alarm.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void ArmInstantWithPIN(string pin)
        {
            // check the ready flag
            if (!Ready)
            {
                Host.Message(MessageType.Warning, "[PartitionNotReady]");
                return;
            }
            if (!String.IsNullOrEmpty(pin) && !Armed)
            {
                // arm it
                mParadox.Arm(PartitionNumber, pin, ArmType.Instant);
            }
        }

        /// <summary>
        /// Disarm partition.
        /// </summary>
        [NodeFunction(DisplayName = "Disarm", Description = "")]
        public void Disarm()
        {
            // Disarming is sent only when the partition is already known to be armed. A stale
            // Armed flag therefore blocks the command.
            if (Armed)
            {
                mParadox.Disarm(PartitionNumber, mParadox.PIN);
            }
        }

        /// <summary>
        /// Disarm partition.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void DisarmWithPIN(string pin)
        {
            // An empty PIN is ignored silently rather than being sent to the panel.
            if (!String.IsNullOrEmpty(pin) && Armed)
            {
                mParadox.Disarm(PartitionNumber, pin);
            }
        }

        /// <summary>
        /// Reset of smoke detectors.
        /// </summary>
        [NodeFunction(DisplayName = "Smoke Reset", Description = "")]
        public void SmokeReset()
        {
            // The panic and smoke-reset commands have no Ready or Armed precondition. They go
            // straight to the device, which reports when it is not connected.
            mParadox.SmokeReset(PartitionNumber);
        }

        /// <summary>
        /// Fire panic alarm.
        /// </summary>
        [NodeFunction(DisplayName = "Fire", Description = "Triggers the fire panic alarm.")]
        public void FirePanicAlarm()
        {
            mParadox.FirePanicAlarm(PartitionNumber);
        }

        /// <summary>
        /// Police panic alarm.
        /// </summary>
        [NodeFunction(DisplayName = "Emergency", Description = "Triggers the police panic alarm.")]
        public void EmergencyPanicAlarm()
        {
            mParadox.EmergencyPanicAlarm(PartitionNumber);
        }

        /// <summary>
        /// Ambulance panic alarm.
        /// </summary>
        [NodeFunction(DisplayName = "Medical", Description = "Triggers the ambulance panic alarm.")]
        public void MedicalPanicAlarm()
        {
            mParadox.MedicalPanicAlarm(PartitionNumber);
        }

        #endregion Functions

        #region Protected Functions

        /// <summary>
        /// Fired after object is created.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            // This assumes the node sits two levels below the Paradox device, under the Partitions
            // folder. Any other placement breaks the cast or leaves the reference pointing at the
            // wrong object.
            mParadox = (Paradox)Host.Parent.Parent.NodeObject;
            // Lockout is not persisted state, so it starts cleared on every initialisation.
            KeypadLockout = false;
        }

        #endregion Public Functions

        #region Methods

        /// <summary>
        /// Handles system events received from the PRT3 driver.
        /// </summary>
        /// <param name="eventGroup">Event group.</param>
        /// <param name="eventNumber">Event number (depends on event group).</param>
        /// <param name="areaNumber">Area number.</param>
        public void OnSystemEventReceived(EventGroup eventGroup, int eventNumber, int areaNumber)
        {
            // check if this event refers to partition that represents this node
            if (PartitionNumber != areaNumber)
                return;

            // Arming is not decided here, because the event alone does not say which arm type
            // applies. It is resolved later when a status update arrives.
            switch (eventGroup)
            {
                case EventGroup.Status1:
                    {
                        // Values not listed in the nested switches are ignored, so unknown event
                        // numbers never change any state.
                        switch ((Driver.Data.Status1)eventNumber)
                        {
                            case Status1.Armed:
                            case Status1.ForceArmed:
                            case Status1.StayArmed:
                            case Status1.InstantArmed:
                                // do nothing here; partition arming is handled by OnStatusRequest() because at this moment we need to check which arm type is set
                                break;
                            // Each alarm event sets Status, Alarm and its own type flag. Nothing
                            // in this method clears these flags again.
                            case Status1.StrobeAlarm:
                                Status = PartitionState.InAlarm;
                                Alarm = true;
                                StrobeAlarm = true;
                                break;
                            case Status1.SilentAlarm:
                                Status = PartitionState.InAlarm;
                                Alarm = true;
                                SilentAlarm = true;
                                break;
                            case Status1.AudibleAlarm:
                                Status = PartitionState.InAlarm;
                                Alarm = true;
                                AudibleAlarm = true;
                                break;
                            case Status1.FireAlarm:
                                Status = PartitionState.InAlarm;
                                Alarm = true;
                                FireAlarm = true;
                                break;

                        }
                        break;
                    }

                case EventGroup.Status2:
                    {
                        switch ((Driver.Data.Status2)eventNumber)
                        {
                            case Status2.SystemInTrouble:
                            case Status2.AlarmInMemory:
                            case Status2.ZonesBypassed:
                            case Status2.BypassMasterInstallerProgramming:
                                // do nothing here
                                break;
                            // A Ready event only lifts the keypad lockout. The Ready property
                            // itself is set only from status updates.
                            case Status2.Ready:
                                KeypadLockout = false;
                                break;
                            // Entering exit delay sets Status to ExitDelay. The next 'D' status
                            // update keeps that status until an armed letter replaces it.
                            case Status2.ExitDelay:
                                ExitDelay = true;
                                Status = PartitionState.ExitDelay;
                                break;
                            case Status2.EntryDelay:
                                EntryDelay = true;
                                Status = PartitionState.EntryDelay;
                                break;
                            case Status2.KeypadLockout:
                                KeypadLockout = true;
                                break;
                        }
                        break;
                    }

                case EventGroup.Status3:
                    {
                        switch ((Driver.Data.Status3)eventNumber)
                        {
                            case Status3.IntellizoneDelayEngaged:
                            case Status3.FireDelayEngaged:
                            case Status3.AutoArm:
                            case Status3.ArmingWithVoiceModule:
                            case Status3.Tamper:
                            case Status3.ZoneLowBattery:
                            case Status3.FireLoopTrouble:
                            case Status3.ZoneSupervisionTrouble:
                                // do nothing here
                                break;
                        }
                        break;
                    }

                // These disarm groups mark the partition disarmed at once. The arm flags still
                // wait for the next status update.
                case EventGroup.DisarmWithMaster:
                case EventGroup.DisarmWithKeyswitch:
                case EventGroup.DisarmAfterAlarmWithMaster:
                case EventGroup.DisarmAfterAlarmWithUserCode:
                case EventGroup.DisarmAfterAlarmWithKeyswitch:
                case EventGroup.SpecialDisarmEvents:
                case EventGroup.DisarmWithUserCode:
                    Status = PartitionState.Disarmed;
                    ExitDelay = false;
                    break;
                // Cancelled alarms leave state to the next status update.
                case EventGroup.AlarmCancelledWithMaster:
                case EventGroup.AlarmCancelledWithUserCode:
                case EventGroup.AlarmCanceledWithKeyswitch:
                    // do nothing here; partition status is handled by OnStatusRequest() because at this moment we need to check which arm type is set
                    break;
            }
        }

        /// <summary>
        /// Handles a partition status update sent by PRT3 driver. 
        /// </summary>
        /// <param name="partId">Partition number.</param>
        /// <param name="status">Status indicators.</param>
        /// <remarks>
        /// Status indicators are returned in order Partition State, Trouble, Ready, InProgramming, Alarm, StrobeAlarm.
        /// </remarks>
        public void OnStatusRequest(int partId, string status)
        {
            // Every partition receives each update and ignores any that carry another partition
            // number.
            if (partId != PartitionNumber)
                return;

            // The status string must hold at least seven characters, because index 6 is read. For
            // each flag except Ready, the letter 'O' means the flag is off; for Ready, 'O' means
            // ready. For example, "A?OOOOO" gives Trouble, InProgramming, Alarm and StrobeAlarm
            // all false, Ready true, and arm letter 'A'.
            Trouble = status[2] != 'O';
            Ready = status[3] == 'O';
            InProgramming = status[4] != 'O';
            Alarm = status[5] != 'O';
            StrobeAlarm = status[6] != 'O';

            // An active alarm takes priority over the arm letter in status[0], so an armed
            // partition in alarm shows InAlarm rather than Armed.
            if (Alarm)
            {
                Status = PartitionState.InAlarm;
            }
            else
            {
                // The per-type alarm flags set by system events are cleared only here, once a
                // status update reports no alarm. Nothing else resets them.
                SilentAlarm = false;
                AudibleAlarm = false;
                FireAlarm = false;

                switch (status[0])
                {
                    // Disarmed keeps an ExitDelay status so the countdown stays visible. It still
                    // clears every arm flag and EntryDelay, but ExitDelay itself is left
                    // untouched.
                    case 'D':
                        // do not override ExitDelay state and do not change arm attributes
                        if (Status != PartitionState.ExitDelay)
                        {
                            Status = PartitionState.Disarmed;
                        }
                        Armed = false;
                        ForceArmed = false;
                        StayArmed = false;
                        InstantArmed = false;
                        EntryDelay = false;
                        break;
                    // Each armed letter sets Armed and its own arm-type flag and ends any exit
                    // delay. It does not clear the other arm-type flags; only a 'D' update clears
                    // them.
                    case 'A':
                        Status = PartitionState.Armed;
                        Armed = true;
                        ExitDelay = false;
                        break;
                    case 'F':
                        Status = PartitionState.ForceArmed;
                        Armed = true;
                        ForceArmed = true;
                        ExitDelay = false;
                        break;
                    case 'S':
                        Status = PartitionState.StayArmed;
                        Armed = true;
                        StayArmed = true;
                        ExitDelay = false;
                        break;
                    case 'I':
                        Status = PartitionState.InstantArmed;
                        Armed = true;
                        InstantArmed = true;
                        ExitDelay = false;
                        break;
                }
            }
        }

        public void OnArmed()
        {
            KeypadLockout = false;
        }

        public void OnDisarmed()
        {
            // Disarmed is shown at once, without waiting for the status update that clears the arm
            // flags.
            Status = PartitionState.Disarmed;
            ExitDelay = false;
            KeypadLockout = false;
        }

        public void OnFail()
        {
            // The warning text is chosen in priority order: keypad lockout first, then a wrong
            // code if the partition was ready, otherwise not ready.
            Host.Message(MessageType.Warning, KeypadLockout ? "[KeypadLockOut]" : (Ready ? "[InvalidUserCode]" : "[PartitionNotReady]"));
        }

        #endregion Methods
    }
}
