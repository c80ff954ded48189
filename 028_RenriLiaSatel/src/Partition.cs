/*
 * Represents one panel partition as a node. PartitionNumber selects the partition, and read-only
 * values mirror its armed, delay and alarm flags as the panel reports them. Each arming,
 * force-arming, disarm and clear command is forwarded to the Satel panel node taken from the
 * grandparent in OnInit, and each is addressed by PartitionNumber. Incoming readings arrive
 * through OnStatusReceived, which stores one flag per reading type and then derives a single
 * Status from all stored flags by fixed priority. Every value setter skips equal assignments, so
 * change notifications are raised only on real changes.
 */
#region using

using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using BOSCommon.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.Satel.Common;
using RenriLia.Satel.Driver.Data;

#endregion

namespace RenriLia.Satel
{
    [Serializable]
    [NodeInfo(Info = "AlarmPartition contains values which represent the state of monitored partition, defined by the PartitionNumber setting.",
        DisplayName = "Partition", Icon = "Partition.svg", Parents =
            "RenriLia.Satel.Partitions, RenriLia.Satel",
        Controls = "RenriLia.Satel.Controls.AlarmPartition, RenriLia.Satel; " +
                   "RenriLia.Satel.Controls.AlarmPartitionLabel, RenriLia.Satel")]
    public class Partition : NodeBase
    {
        /// <summary>
        /// Owning panel node, assigned in OnInit; every node function dereferences it, so none may
        /// run before OnInit.
        /// </summary>
        private Satel mSatel;
        /// <summary>
        /// Backing field for Connected; the commands and the Status logic never read it.
        /// </summary>
        private bool mConnected = false;
        private PartitionState mStatus;
        /// <summary>
        /// Text form of mStatus, refreshed only when Status actually changes.
        /// </summary>
        private string mStatusName;
        private bool mArmedReally;
        private bool mArmedSuppressed;
        private bool mArmedMode2;
        private bool mArmedMode3;
        private bool mAlarm;
        private bool mFireAlarm;
        private bool mWarningAlarm;
        private bool mEntryDelay;
        private bool mExitDelay;
        /// <summary>
        /// The panel reports exit delay as two separate readings. ExitDelay is true while either
        /// one is set, so each flag is kept to combine with the other.
        /// </summary>
        private bool mExitDelayLess10;
        private bool mExitDelayMore10;
        private int mPartitionNumber;

        #region Constructors

        public Partition()
        { }

        public Partition(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            // Defaults for a new node: partition 1, and an unknown state until the first reading
            // arrives.
            PartitionNumber = 1;
            Status = PartitionState.Unknown;

        }
        #endregion

        #region Attribute properties
        [NodeSetting(DisplayName = "Partition Number",
            Description = "Number of the controlled partition.")]
        public int PartitionNumber
        {
            get => mPartitionNumber;
            set
            {
                mPartitionNumber = value;
                OnPropertyChanged("PartitionNumber");
            }
        }

        [NodeValue(DisplayName = "Status",
            Description = "State of monitored partition.", ReadOnly = true)]
        public PartitionState Status
        {
            get { return mStatus; }
            private set
            {
                // Equal values return early, so a repeated reading notifies neither Status nor
                // StatusName.
                if ( mStatus == value )
                {
                    return;
                }

                mStatus = value;

                OnPropertyChanged("Status");

                // StatusName follows the enum member name; for example, PartitionState.Armed gives
                // "Armed".
                StatusName = mStatus.ToString();
            }
        }

        [NodeValue(Hidden = true)]
        public string StatusName
        {
            get { return mStatusName; }
            private set
            {
                if(mStatusName == value )
                {
                    return;
                }

                mStatusName = value;

                OnPropertyChanged("StatusName");
                // Also forces the host-level change for StatusName, which has no writer other than
                // the Status setter.
                Host.ForcePropertyChange("StatusName");
            }
        }
        /// <summary>
        /// Public setter with no caller in this class; the value is not persisted and does not
        /// affect Status or the commands.
        /// </summary>
        [NodeValue(Hidden = true, PersistToDatabase = false)]
        public bool Connected
        {
            get => mConnected;
            set
            {
                if( (mConnected == value ))
                {
                    return;
                }

                mConnected = value;
                OnPropertyChanged("Connected");
            }
        }

        /// <summary>
        /// Highest-priority input to Status: when true, Status is InAlarm regardless of every other
        /// flag.
        /// </summary>
        [NodeValue(DisplayName = "Alarm", Template = "Alert", ReadOnly = true,
            Description = "")]
        public bool Alarm
        {
            get { return mAlarm; }
            private set
            {
                if ( mAlarm == value )
                {
                    return;
                }

                mAlarm = value;
                OnPropertyChanged("Alarm");
            }
        }

        /// <summary>
        /// Stored and notified, but not part of the Status derivation.
        /// </summary>
        [NodeValue(DisplayName = "Fire Alarm",
            Template = "Alert", ReadOnly = true, Description = "")]
        public bool FireAlarm
        {
            get { return mFireAlarm; }
            private set
            {
                if ( mFireAlarm == value )
                {
                    return;
                }

                mFireAlarm = value;
                OnPropertyChanged("FireAlarm");
            }
        }

        /// <summary>
        /// Like FireAlarm, this flag takes no part in deriving Status.
        /// </summary>
        [NodeValue(DisplayName = "Warning Alarm",
            Template = "Alert", ReadOnly = true, Description = "")]
        public bool WarningAlarm
        {
            get { return mWarningAlarm; }
            private set
            {
                if ( mWarningAlarm == value )
                {
                    return;
                }

                mWarningAlarm = value;
                OnPropertyChanged("WarningAlarm");
            }
        }

        /// <summary>
        /// Lowest-priority armed input to Status: it yields Armed only when no alarm, delay, mode 2
        /// or mode 3 flag is set.
        /// </summary>
        [NodeValue(DisplayName = "Armed",
            Template = "Label", ReadOnly = true, Description = "")]
        public bool ArmedReally
        {
            get { return mArmedReally; }
            private set
            {
                if ( mArmedReally == value )
                {
                    return;
                }

                mArmedReally = value;
                OnPropertyChanged("ArmedReally");
            }
        }

        /// <summary>
        /// Not consulted when deriving Status.
        /// </summary>
        [NodeValue(DisplayName = "Armed Suppressed",
            Template = "Label", ReadOnly = true, Description = "")]
        public bool ArmedSuppressed
        {
            get { return mArmedSuppressed; }
            private set
            {
                if ( mArmedSuppressed == value )
                {
                    return;
                }

                mArmedSuppressed = value;
                OnPropertyChanged("ArmedSuppressed");
            }
        }

        /// <summary>
        /// Maps to Status Stay and outranks both mode 3 and plain armed.
        /// </summary>
        [NodeValue(DisplayName = "Armed in Mode 2",
            Template = "Label", ReadOnly = true, Description = "Armed without interior.")]
        public bool ArmedMode2
        {
            get { return mArmedMode2; }
            private set
            {
                if ( mArmedMode2 == value )
                {
                    return;
                }

                mArmedMode2 = value;
                OnPropertyChanged("ArmedMode2");
            }
        }

        /// <summary>
        /// Maps to Status Instant. Mode 2 is checked first, so a partition reported in both modes
        /// shows Stay.
        /// </summary>
        [NodeValue(DisplayName = "Armed in Mode 3",
            Template = "Label", ReadOnly = true, Description = "Armed without interior and without entry delay.")]
        public bool ArmedMode3
        {
            get { return mArmedMode3; }
            private set
            {
                if ( mArmedMode3 == value )
                {
                    return;
                }

                mArmedMode3 = value;
                OnPropertyChanged("ArmedMode3");
            }
        }

        /// <summary>
        /// Never set directly from a reading; OnStatusReceived recomputes it from the two
        /// exit-delay flags.
        /// </summary>
        [NodeValue(DisplayName = "Exit Delay",
            Template = "Label", ReadOnly = true)]
        public bool ExitDelay
        {
            get { return mExitDelay; }
            private set
            {
                if ( mExitDelay == value )
                {
                    return;
                }

                mExitDelay = value;
                OnPropertyChanged("ExitDelay");
            }
        }

        /// <summary>
        /// Outranks ExitDelay in Status, so when both are set the partition shows EntryDelay.
        /// </summary>
        [NodeValue(DisplayName = "Entry Delay",
            Template = "Label", ReadOnly = true)]
        public bool EntryDelay
        {
            get { return mEntryDelay; }
            private set
            {
                if ( mEntryDelay == value )
                {
                    return;
                }

                mEntryDelay = value;
                OnPropertyChanged("EntryDelay");
            }
        }
        #endregion

        protected override void OnInit()
        {
            base.OnInit();
            // The partition sits under the Partitions folder, whose parent is the Satel panel
            // node; any other tree layout makes this cast fail.
            mSatel = (Satel) Host.Parent.Parent.NodeObject;
        }

        #region Node functions
        [NodeFunction(DisplayName = "Full Arming",
            Description = "To be used after everybody has left the protected area.")]
        public void FullArming()
        {
            // Plain arm commands send only the mode and partition number. The hidden PIN variants
            // send the same mode plus the given PIN string.
            mSatel.Arm(ArmMode.FullArming, PartitionNumber);
        }
        [NodeFunction(Hidden = true)]
        public void FullArmingWithPIN(string pin)
        {
            mSatel.ArmWithPIN(ArmMode.FullArming, PartitionNumber, pin);
        }
        [NodeFunction(DisplayName = "Full Arming With Bypasses",
            Description = "Allows the users to stay in the protected area. " +
            "The zones for which the 'BYPASSED IF NO EXIT' option " +
            "is enabled by the installer will be bypassed.")]
        public void FullArmingWithBypasses()
        {
            mSatel.Arm(ArmMode.FullArmingWithBypasses, PartitionNumber);
        }
        [NodeFunction(DisplayName = "Arming Without Interior",
            Description = "Allows the users to stay in the protected area:" +
            "1. interior zones will be disarmed;" +
            "2. violating the exterior zone will trigger a silent alarm;" +
            "3. violating another alarm zone will trigger a loud alarm")]
        public void ArmingWithoutInterior()
        {
            mSatel.Arm(ArmMode.ArmingWithoutInterior, PartitionNumber);
        }
        
        [NodeFunction(Hidden = true)]
        public void ArmingWithoutInteriorWithPIN(string pin)
        {
            mSatel.ArmWithPIN(ArmMode.ArmingWithoutInterior, PartitionNumber, pin);
        }
        [NodeFunction(DisplayName = "Arming Without Interior And Without Entry Delay",
            Description = "Allows the users to stay in the protected area." +
            "To be used when nobody else is to enter the protected area. " +
            "This arming mode is similar to the previous one, but the delayed zones operate as the" +
            "instant ones(no entry delay)")]
        public void ArmingWithoutInteriorAndWithoutEntryDelay()
        {
            mSatel.Arm(ArmMode.ArmingWithoutInteriorAndWithoutEntryDelay, PartitionNumber);
        }

        [NodeFunction(DisplayName = "Force Full Arming",
            Description = "To be used after everybody has left the protected area.")]
        public void ForceFullArming()
        {
            // Force variants use the separate ForceArmMode enum and the panel's ForceArm call
            // instead of Arm.
            mSatel.ForceArm(ForceArmMode.FullArming, PartitionNumber);
        }
        [NodeFunction(DisplayName = "Force Full Arming With Bypasses",
            Description = "Allows the users to stay in the protected area. " +
            "The zones for which the 'BYPASSED IF NO EXIT' option " +
            "is enabled by the installer will be bypassed.")]
        public void ForceFullArmingWithBypasses()
        {
            // The ForceArmMode member used here is FullArmingAndBypasses; its name differs from
            // the ArmMode counterpart.
            mSatel.ForceArm(ForceArmMode.FullArmingAndBypasses, PartitionNumber);
        }
        [NodeFunction(DisplayName = "Force Arming Without Interior",
            Description = "Allows the users to stay in the protected area:" +
            "1. interior zones will be disarmed;" +
            "2. violating the exterior zone will trigger a silent alarm;" +
            "3. violating another alarm zone will trigger a loud alarm")]
        public void ForceArmingWithoutInterior()
        {
            mSatel.ForceArm(ForceArmMode.ArmingWithoutInterior, PartitionNumber);
        }
        [NodeFunction(DisplayName = "Force Arming Without Interior And Without Entry Delay",
            Description = "Allows the users to stay in the protected area." +
            "To be used when nobody else is to enter the protected area. " +
            "This arming mode is similar to the previous one, but the delayed zones operate as the" +
            "instant ones(no entry delay)")]
        public void ForceArmingWithoutInteriorAndWithoutEntryDelay()
        {
            mSatel.ForceArm(ForceArmMode.ArmingWithoutInteriorAndWithoutEntryDelay, PartitionNumber);
        }
        [NodeFunction(DisplayName = "Disarm", Description = "")]
        public void Disarm()
        {
            // Disarm and ClearAlarm address the partition by number only and take no mode.
            mSatel.Disarm(PartitionNumber);
        }
        [NodeFunction(Hidden = true)]
        public void DisarmWithPIN(string pin)
        {
            mSatel.DisarmWithPIN(PartitionNumber, pin);
        }
        [NodeFunction(DisplayName = "Clear Alarm", Description = "")]
        public void ClearAlarm()
        {
            mSatel.ClearAlarm(PartitionNumber);
        }
        #endregion

        /// <summary>
        /// Command is cast to a Reading code, and state is this partition's value for that reading.
        /// Recognised readings update one flag. All other readings, including the many listed with
        /// no action, change nothing, but Status is still recomputed from the stored flags
        /// afterwards.
        /// </summary>
        public void OnStatusReceived(int command, bool state)
        {
            switch ( (Reading)command )
            {
                case Reading.ArmedPartitionsSuppressed:
                    ArmedSuppressed = state;
                    break;
                case Reading.ArmedPartitionsReally:
                    ArmedReally = state;
                    break;
                case Reading.PartitionsArmedInMode2:
                    ArmedMode2 = state;
                    break;
                case Reading.PartitionsArmedInMode3:
                    ArmedMode3 = state;
                    break;
                case Reading.PartitionsEntryTime:
                    EntryDelay = state;
                    break;
                // Example: more-than-10s true, then less-than-10s true, then more-than-10s false
                // leaves ExitDelay true until the less-than-10s flag also clears.
                case Reading.PartitionsExitTimeMoreThan10S:
                    mExitDelayMore10 = state;
                    ExitDelay = mExitDelayMore10 || mExitDelayLess10;
                    break;
                case Reading.PartitionsExitTimeLesstThan10S:
                    mExitDelayLess10 = state;
                    ExitDelay = mExitDelayMore10 || mExitDelayLess10;
                    break;
                case Reading.PartitionsAlarm:
                    Alarm = state;
                    break;
                case Reading.PartitionsFireAlarm:
                    FireAlarm = state;
                    break;
                case Reading.PartitionsWithWarningAlarms:
                    WarningAlarm = state;
                    break;
                // This reading and all the ones listed after it are accepted for partitions but
                // have no effect.
                case Reading.PartitionsWith1StCodEntered:
                    break;
                case Reading.PartitionsTemporaryBlocked:
                    break;
                case Reading.PartitionsBlockedForGuardRound:
                    break;
                case Reading.PartitionsAlarmMemory:
                    break;
                case Reading.PartitionsFireAlarmMemory:
                    break;
                case Reading.OutputsState:
                    break;
                case Reading.DoorsOpened:
                    break;
                case Reading.DoorsOpenedLong:
                    break;
                case Reading.RtcAndBasicStatusBits:
                    break;
                case Reading.TroublesPart1:
                    break;
                case Reading.TroublesPart2:
                    break;
                case Reading.TroublesPart3:
                    break;
                case Reading.TroublesPart4:
                    break;
                case Reading.TroublesPart5:
                    break;
                case Reading.TroublesMemoryPart1:
                    break;
                case Reading.TroublesMemoryPart2:
                    break;
                case Reading.TroublesMemoryPart3:
                    break;
                case Reading.TroublesMemoryPart4:
                    break;
                case Reading.TroublesMemoryPart5:
                    break;
                case Reading.PartitionsWithViolatedZones:
                    break;
                case Reading.ZonesIsolate:
                    break;
                case Reading.PartitionsWithVerifiedAlarms:
                    break;
                default:
                    break;
            }
            // Status is derived in this order: alarm, entry delay, exit delay, mode 2, mode 3,
            // armed, otherwise disarmed. For example, ArmedReally with ExitDelay gives ExitDelay,
            // and ArmedReally with ArmedMode2 gives Stay.
            if( Alarm == true )
            {
                Status = PartitionState.InAlarm;
                return;
            }
            if( EntryDelay == true )
            {
                Status = PartitionState.EntryDelay;
                return;
            }
            if( ExitDelay == true )
            {
                Status = PartitionState.ExitDelay;
                return;
            }
            if( ArmedMode2 == true )
            {
                Status = PartitionState.Stay;
                return;
            }
            if ( ArmedMode3 == true )
            {
                Status = PartitionState.Instant;
                return;
            }
            if( ArmedReally == true )
            {
                Status = PartitionState.Armed;
                return;
            }
            // When no tracked flag is set the result is Disarmed; Unknown is only the creation
            // default and is never produced here.
            Status = PartitionState.Disarmed;
        }
    }
}
