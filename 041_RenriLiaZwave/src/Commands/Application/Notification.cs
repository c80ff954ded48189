/*
 * Models one Z-Wave Notification command class value on a node: it holds a notification type,
 * whether the last event was non-zero, and the last event as a BOSEnum. ConfigureCommandClass
 * picks the start-up path. A master at version 2 or later sends SupportedGet, and
 * OnSupportedReport makes the lowest reported type this instance's type and adds a sibling
 * Notification for each other type. Otherwise it goes straight to RequestValue. RequestValue and
 * PollValue both send a Get for NotificationType, and the Report comes back through OnReport,
 * either as the reply or by way of OnStatusReceived. OnReport and OnInit both depend on
 * NotificationType already being set, since CreateEnum builds Event's member list from it.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Zwave.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Zwave.Commands.Application
{
    [Serializable]
    [NodeInfo( DisplayName = "Notification", Info = "Notification Command Class", Icon = "DeviceNotification.svg", PreventDelete = true )]
    public class Notification : CommandClassValue
    {
        #region Enums
        #region BOS Enums
        /// <summary>
        /// Each event enum lists the event bytes for one notification type. CreateEnum picks one by
        /// NotificationType, and OnReport stores the received event byte in Event.Mode, so a
        /// member's number must equal the byte a device reports. The names only label those bytes.
        /// </summary>
        public enum SmokeEvent
        {
            EventInactive = 0x00,
            SmokeDetected = 0x01,
            SmokeDetectedUnknownLocation = 0x02,
            SmokeTest = 0x03,
            ReplacementRequiredUnspecified = 0x04,
            ReplacementRequiredEndOfLife = 0x05,
            AlarmSilenced = 0x06,
            MaintenanceRequiredPlannedInspection = 0x07,
            MaintenanceRequiredDustInDevice = 0x08,
            UnknownEvent = 0xFE
        }

        public enum CarbonMonoxideEvent
        {
            EventInactive = 0x00,
            CarbonMonoxideDetected = 0x01,
            CarbonMonoxideDetectedUnknownLocation = 0x02,
            CarbonMonoxideTest = 0x03,
            ReplacementRequiredUnspecified = 0x04,
            ReplacementRequiredEndOfLife = 0x05,
            AlarmSilenced = 0x06,
            MaintenanceRequiredPlannedInspection = 0x07,
            UnknownEvent = 0xFE
        }

        public enum CarbonDioxideEvent
        {
            EventInactive = 0x00,
            CarbonDioxideDetected = 0x01,
            CarbonDioxideDetectedUnknownLocation = 0x02,
            CarbonDioxideTest = 0x03,
            ReplacementRequiredUnspecified = 0x04,
            ReplacementRequiredEndOfLife = 0x05,
            AlarmSilenced = 0x06,
            MaintenanceRequiredPlannedInspection = 0x07,
            UnknownEvent = 0xFE
        }

        public enum HeatEvent
        {
            EventInactive = 0x00,
            OverheatDetected = 0x01,
            OverheatDetectedUknownLocation = 0x02,
            RapidTempRise = 0x03,
            RapidTempRiseUnknownLocation = 0x04,
            UnderHeatDetected = 0x05,
            UnderHeatDetectedUknownLocation = 0x06,
            AlarmTest = 0x07,
            ReplacementRequiredEndOfLife = 0x08,
            AlarmSilenced = 0x09,
            MaintenanceRequiredDustInDevice = 0x0A,
            MaintenanceRequiredPlannedInspection = 0x0B,
            UnknownEvent = 0xFE
        }

        public enum FloodEvent
        {
            EventInactive = 0x00,
            LeakDetected = 0x01,
            LeakDetectedUnknownLocation = 0x02,
            WaterLevelDropped = 0x03,
            WaterLevelDroppedUnknownLocation = 0x04,
            ReplaceWaterFilter = 0x05,
            WaterFlowAlarm = 0x06,
            WaterPressureAlarm = 0x07,
            UnknownEvent = 0xFE
        }

        public enum AccessControlEvent
        {
            EventInactive = 0x00,
            ManualLockOperation = 0x01,
            ManualUnlockOperation = 0x02,
            RfLockOperation = 0x03,
            RfUnLockOperation = 0x04,
            KeypadLockOperation = 0x05,
            KeypadUnlockOperation = 0x06,
            ManualNotFullyLockedOperation = 0x07,
            RfNotFullyLockedOperation = 0x08,
            AutoLockLockedOperation = 0x09,
            AutoLockNotFullyOperation = 0x0A,
            LockJammed = 0x0B,
            AllUserCodesDeleted = 0x0C,
            SingleUserCodeDeleted = 0x0D,
            NewUserCodeAdded = 0x0E,
            UserCodeDuplicate = 0x0F,
            KeypadTemporaryDisabled = 0x10,
            KeypadBusy = 0x11,
            NewProgramCodeEntered = 0x12,
            CodeExceedsLimit = 0x13,
            RfUnlockInvalidUserCode = 0x14,
            RfLockedInvalidUserCode = 0x15,
            IsOpen = 0x16,
            IsClosed = 0x17,
            BarrierInitProcess = 0x40,
            BarrierForceExceeded = 0x41,
            BarrierMotorExceededTimeLimit = 0x42,
            BarrierExceededPhysicalLimit = 0x43,
            BarrierUnableToPerform = 0x44,
            BarrierUnattendeDisabled = 0x45,
            DeviceMalfunction = 0x46,
            BarrierVaccationMode = 0x47,
            BarrierSafetyBeamObstacle = 0x48,
            BarrierSensorNotDetected = 0x49,
            BarrierSensorLowBattery = 0x4A,
            BarrierDetectedShort = 0x4B,
            BarrierNotAssociatedWithZwaveController = 0x4C,
            UnknownEvent = 0xFE
        }

        public enum HomeSecurityEvent
        {
            EventInactive = 0x00,
            Intrusion = 0x01,
            IntrusionUnknownLocation = 0x02,
            TamperingCoverRemoved = 0x03,
            TamperingInvalidCode = 0x04,
            GlassBreakage = 0x05,
            GlassBreakageUnknownLocation = 0x06,
            MotionDetectection = 0x07,
            MotionDetectectionUnknownLocation = 0x08,
            TamperingMoved = 0x09,
            UnknownEvent = 0xFE
        }

        public enum PowerManagementEvent
        {
            EventInactive = 0x00,
            PowerApplied = 0x01,
            AcDisconnected = 0x02,
            AcReconnected = 0x03,
            SurgeDetected = 0x04,
            VoltageDrop = 0x05,
            OverCurrentDetected = 0x06,
            OverVoltageDetected = 0x07,
            OverLoadDetected = 0x08,
            LoadError = 0x09,
            ReplaceBatterySoon = 0x0A,
            ReplaceBatteryNow = 0x0B,
            BatteryCharging = 0x0C,
            BatteryFull = 0x0D,
            ChargeBatterySoon = 0x0E,
            ChargeBatteryNow = 0x0F,
            UnknownEvent = 0xFE
        }

        public enum SystemEvent
        {
            EventInactive = 0x00,
            HardwareFailure = 0x01,
            SoftwareFailure = 0x02,
            HardwareManifacturerFailure = 0x03,
            SoftwareManifacturerFailure = 0x04,
            Heartbeat = 0x05,
            Tampering = 0x06,
            EmergenyShutdown = 0x07,
            UnknownEvent = 0xFE
        }

        public enum EmergencyEvent
        {
            EventInactive = 0x00,
            Police = 0x01,
            FireService = 0x02,
            MedicalService = 0x03,
            UnknownEvent = 0xFE
        }

        public enum ClockEvent
        {
            EventInactive = 0x00,
            Wakeup = 0x01,
            TimerStop = 0x02,
            TimeRemaining = 0x03,
            UnknownEvent = 0xFE
        }

        public enum ApplianceEvent
        {
            EventInactive = 0x00,
            Started = 0x01,
            InProgress = 0x02,
            Completed = 0x03,
            ReplaceFilter = 0x04,
            SetTargetTempFailed = 0x05,
            SupplyingWater = 0x06,
            WaterSupplyFailure = 0x07,
            Boiling = 0x08,
            BoilingFailure = 0x09,
            Washing = 0x0A, 
            WashingFailure = 0x0B,
            Rinsing = 0x0C,
            RinsingFailure = 0x0D,
            Draining = 0x0E,
            DrainingFailure = 0x0F, 
            Spinning = 0x10,
            SpinningFailure = 0x11,
            Drying = 0x12,
            DryingFailure = 0x13,
            FanFailure = 0x14,
            CompressorFailure = 0x15,
            UnknownEvent = 0xFE
        }

        public enum HomeHealthEvent
        {
            EventInactive = 0x00,
            LeavingBed = 0x01,
            SittingOnBed = 0x02,
            LyingOnBed = 0x03,
            PostureChanged = 0x04,
            SittingOnEdgeOfBed = 0x05,
            VolatileOrganicCompoundLevel = 0x06,
            UnknownEvent = 0xFE
        }

        public enum SirenEvent
        {
            EventInactive = 0x00,
            Active = 0x01,
            UnknownEvent = 0xFE
        }

        public enum WaterValveEvent
        {
            EventInactive = 0x00,
            ValveOperation = 0x01,
            MasterValveOperation = 0x02,
            ValveShortCircuit = 0x03,
            MasterValveShortCircuit = 0x04,
            ValveCurrentAlarm = 0x05,
            MasterValveCurrentAlarm = 0x06,
            UnknownEvent = 0xFE
        }

        public enum WeatherEvent
        {
            EventInactive = 0x00,
            Rain = 0x01,
            Moisture = 0x02,
            UnknownEvent = 0xFE
        }

        public enum IrrigationEvent
        {
            EventInactive = 0x00,
            ScheduleStarted = 0x01,
            ScheduleFinished = 0x02,
            ValveTableStarted = 0x03,
            ValveTableFinished = 0x04,
            NotConfigured = 0x05,
            UnknownEvent = 0xFE
        }

        public enum GasEvent
        {
            EventInactive = 0x00,
            CombustileGasDetected = 0x01,
            CombustileGasDetectedUnknownLocation = 0x02,
            ToxicGasDetected = 0x03,
            ToxicGasDetectedUnknownLocation = 0x04,
            Test = 0x05,
            ReplacementRequired = 0x06,
            UnknownEvent = 0xFE
        }

        /// <summary>
        /// These last four enums call their zero member StateIdle rather than EventInactive.
        /// OnReport still treats an event byte of 0 as Value false, whatever the member is named.
        /// </summary>
        public enum PestControl
        {
            StateIdle = 0x00,
            TrapArmedLocationProvided = 0x01,
            TrapArmed = 0x02,
            TrapReArmRequiredLocationProvided = 0x03,
            TrapReArmRequired = 0x04,
            PestDetectedLocationProvided = 0x05,
            PestDetected = 0x06,
            PestExterminatedLocationProvided = 0x07,
            PestExterminated = 0x08,
            Unknown = 0xEF
        }

        public enum LightSensor
        {
            StateIdle = 0x00,
            LightDetected = 0x01,
            LightColorTransitionDetected = 0x02,
        }

        public enum WaterQualityMonitoring
        {
            StateIdle = 0x00,
            ChlorineAlarm = 0x01,
            AcidityAlarm = 0x02,
            WaterOxidationAlarm = 0x03,
            ChlorineEmpty = 0x04,
            AcidityEmpty = 0x05,
            WaterflowMeasuringStationShortageDetected = 0x06,
            WaterflowClearWaterShortageDetected = 0x07,
            DisinfectionSystemErrorDetected = 0x08,
            FilterCleaningOngoing = 0x09,
            HeatingOperationOngoing = 0x0A,
            FilterPumpOperationOngoing = 0x0B,
            FreshwaterOperationOngoing = 0x0C,
            DryProtectionOperationActive = 0x0D,
            WaterTankIsEmpty = 0x0E,
            WaterTankLevelIsUnknown = 0x0F,
            WaterTankIsFull = 0x10,
            CollectiveDisorder = 0x11,
        }

        public enum HomeMonitoring
        {
            StateIdle = 0x00,
            HomeOccupiedLocationProvided = 0x01,
            HomeOccupied = 0x02
        }
        #endregion

        /// <summary>
        /// Backing field for NotificationType. It is None (0) until OnSupportedReport or the code
        /// that creates the instance sets it, and CreateEnum gives an empty BOSEnum for None.
        /// </summary>
        private NotificationTypes notificationType;
        private bool value;
        /// <summary>
        /// Backing field for Event. Its members come from CreateEnum and its Mode is changed in
        /// place by OnReport.
        /// </summary>
        private BOSCommon.ValueTypes.BOSEnum eventType;

        /// <summary>
        /// Each number is the type byte on the wire. RequestValue casts it into the Get payload,
        /// OnReport casts data[1] or data[5] back to it, and OnSupportedReport casts a bitmask bit
        /// index to it. So bit n of the supported mask means the member numbered n; for example,
        /// bit 1 of the first mask byte is Smoke.
        /// </summary>
        public enum NotificationTypes
        {
            None = 0x00,
            Smoke = 0x01,
            CarbonMonoxide = 0x02,
            CarbonDioxide = 0x03,
            Heat = 0x04,
            Flood = 0x05,
            AccessControl = 0x06,
            HomeSecurity = 0x07,
            PowerManagement = 0x08,
            System = 0x09,
            Emergency = 0x0A,
            Clock = 0x0B,
            Appliance = 0x0C,
            HomeHealth = 0x0D,
            Siren = 0x0E,
            WaterValve = 0x0F,
            WeatherAlarm = 0x10,
            Irrigation = 0x11,
            GasAlarm = 0x12,
            PestControl = 0x13,
            LightSensor = 0x14,
            WaterQualityMonitoring = 0x15,
            HomeMonitoring = 0x16
        }

        /// <summary>
        /// Command bytes of this class. Incoming frames carry the command in data[0] and the
        /// payload from data[1] on, which is how OnStatusReceived and both report handlers index
        /// them.
        /// </summary>
        private enum NotificationCmd
        {
            Get = 0x04,
            Report = 0x05,
            SupportedGet = 0x07,
            SupportedReport = 0x08
        }
        #endregion

        public override byte CommandClassId
        {
            get { return (byte)CommandClasses.NOTIFICATION; } // 113
        }

        #region NodeValues

        /// <summary>
        /// Set by OnSupportedReport or by the code creating a sibling node. The setter only stores
        /// the type and raises the change; it does not rebuild Event, so callers assign Event from
        /// CreateEnum themselves.
        /// </summary>
        [NodeSetting( DisplayName = "Notification Type", Category = "Settings", ReadOnly = true )]
        public NotificationTypes NotificationType
        {
            get { return notificationType; }
            set { notificationType = value; OnPropertyChanged("NotificationType"); }
        }

        /// <summary>
        /// True when the last accepted report carried a non-zero event byte, false when it carried
        /// 0.
        /// </summary>
        [NodeValue( DisplayName = "Value", Description = "Event type", ReadOnly = true, Template = "Label" )]
        public bool Value
        {
            get { return this.value; }
            set { this.value = value; OnPropertyChanged("Value"); }
        }

        /// <summary>
        /// The member list comes from CreateEnum(NotificationType), and Mode holds the last event
        /// byte for a matching report.
        /// </summary>
        [NodeValue( DisplayName = "Event", Description = "Notification event enumeration.", ReadOnly = true, Template = "Label" )]
        public BOSCommon.ValueTypes.BOSEnum Event
        {
            get { return eventType; }
            set { eventType = value; OnPropertyChanged("Event"); }
        }
        #endregion

        public Notification()
            : base()
        {
        }

        /// <summary>
        /// Deserialisation constructor; all state is restored by the base class and by OnInit.
        /// </summary>
        public Notification(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>
        /// Restores Value and Event from saved values. When nothing is saved, Event defaults to a
        /// fresh enum for the current NotificationType.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();
            Value = (bool)Host.GetSavedValue("Value", Value);
            Event = Host.GetSavedValue("Event", CreateEnum(NotificationType)) as BOSCommon.ValueTypes.BOSEnum;
            // Overwrites the saved Event's status values with those of the current type's enum. A
            // restored Event therefore always shows the members of NotificationType as it is now,
            // while keeping its saved Mode.
            Event.StatusValues = CreateEnum(NotificationType).StatusValues;
        }

        /// <summary>
        /// Only a non-slave at version 2 or later asks which types are supported. A slave, or any
        /// version 1 instance, sends a single Get for whatever NotificationType already holds.
        /// </summary>
        public override void ConfigureCommandClass()
        {
            if (Slave == false && Version > 1)
            {
                GetCommand(NotificationCmd.SupportedGet, NotificationCmd.SupportedReport, new StatusHandlerDelegate(OnSupportedReport), null);
            }
            else
            {
                RequestValue();
            }
        }

        /// <summary>
        /// Builds a three-byte Get payload: vFlag 0, the type byte, and event parameter 0. For
        /// Smoke that is {0x00, 0x01, 0x00}.
        /// </summary>
        public override void RequestValue()
        {
            byte vFlag = 0x00;
            byte eventParameter = 0x00;
            
            byte[] req = new[] { vFlag, (byte)NotificationType, eventParameter };
            // The handler is registered with Report as the expected reply, so the response is
            // parsed by OnReport.
            GetCommand(NotificationCmd.Get, NotificationCmd.Report, new StatusHandlerDelegate(OnReport), req);
        }

        /// <summary>
        /// Same payload as RequestValue but sent through PollCommand for periodic reads. Replies
        /// are handled by OnReport in the same way.
        /// </summary>
        public override void PollValue()
        {
            byte vFlag = 0x00;
            byte eventParameter = 0x00;

            byte[] req = new[] { vFlag, (byte)NotificationType, eventParameter };
            PollCommand(NotificationCmd.Get, NotificationCmd.Report, new StatusHandlerDelegate(OnReport), req);
        }

        /// <summary>
        /// Frames that arrive outside a request are filtered by their command byte. Only Report
        /// frames are parsed, and everything else is dropped. data must hold at least one byte.
        /// </summary>
        public override void OnStatusReceived(byte[] data)
        {
            if (data[0] == (byte)NotificationCmd.Report)
            {
                OnReport(data);
            }
        }

        /// <summary>
        /// Decodes the supported-types bitmask. The low five bits of data[1] give the number of
        /// mask bytes, which start at data[2], and bit b of mask byte i stands for type i*8+b. For
        /// data {0x08, 0x01, 0x06}: length 1, and 0x06 has bits 1 and 2 set, giving Smoke and
        /// CarbonMonoxide. Smoke becomes this instance's type and CarbonMonoxide gets a new node.
        /// If no bit is set, nothing changes. It always returns true.
        /// </summary>
        private bool OnSupportedReport(byte[] data)
        {
            // Only the five low bits count as the length, so at most 31 mask bytes are read and
            // any upper bits of data[1] are ignored.
            byte parameterLength = (byte)(data[1] & 0x1F);
            var notificationCategories = new List<int>();
            for (var i = 0; i < parameterLength; i++)
            {
                for (var b = 0; b < 8; b++)
                {
                    if ((data[i + 2] & (1 << b)) != 0)
                    {
                        var notification = (i * 8) + b;
                        if (!notificationCategories.Contains(notification))
                        {
                            notificationCategories.Add(notification);
                        }
                    }
                }
            }
            
            // The list is built by scanning bytes and bits upward, so it is in ascending type
            // order and index 0 is the lowest supported type.
            for (int i = 0; i < notificationCategories.Count; ++i)
            {
                var type = (NotificationTypes)notificationCategories[i];
                if (i == 0) // this instance we use for channel 1 type based on event.
                {
                    // Event is rebuilt for the new type before RequestValue, so the reply's event
                    // byte lands in an enum with the right members. The command is also renamed to
                    // the type's name.
                    NotificationType = type;
                    Event = CreateEnum(NotificationType);
                    RenameCommand(NotificationType.ToString());
                    RequestValue();
                    continue;
                }

                // Looks for a Notification with the same type and Instance already on the node. A
                // repeated SupportedReport therefore does not add a second node for the same type.
                var existingValueNode = Node.ValueNodes.Any(x => x is Notification id && id.NotificationType == type && id.Instance == Instance);

                if (existingValueNode == false)
                {
                    // The sibling is created with its type set and an Event built for that type.
                    // It is then handed to AddCommand together with the type.
                    var notification = new Notification()
                    {
                        NotificationType = type,
                        Event = CreateEnum(type)
                    };

                    AddCommand(notification, notification.NotificationType);
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the type from data[1] and the event from data[2]. For the frame {0x05, 0x01, 0x01}
        /// on a Smoke instance, Value becomes true and Event.Mode becomes 1 (SmokeDetected). It
        /// returns true whether or not the frame was applied.
        /// </summary>
        private bool OnReport(byte[] data)
        {
            var receivedNotificationType = (NotificationTypes)data[1];
            var receivedEvent = data[2];

            // When both of the first bytes are zero, the type and event are taken from data[5] and
            // data[6] instead. That path needs a frame of at least seven bytes.
            if(receivedNotificationType == NotificationTypes.None && receivedEvent == 0x00)
            {
                receivedNotificationType = (NotificationTypes)data[5];
                receivedEvent = data[6];
            }

            // Only a report for this instance's own type updates Event. Reports for other types
            // are ignored at version 2 or later.
            if (NotificationType == receivedNotificationType)
            {
                Value = receivedEvent > 0;
                Event.Mode = receivedEvent;
                // Mode is changed inside the existing object, so the Event setter and its
                // OnPropertyChanged never run; the host is told of the change directly.
                Host.ForcePropertyChange("Event");
                SetConfigured();
            }
            else if (Version < 2)
            {
                Value = receivedEvent > 0;
                SetConfigured();
            }

            return true;
        }

        /// <summary>
        /// Returns a new BOSEnum built from the event enum that matches the type. Assigning the
        /// result replaces the previous Event, including its Mode. None, or any number without a
        /// case, yields an empty BOSEnum.
        /// </summary>
        private BOSCommon.ValueTypes.BOSEnum CreateEnum(NotificationTypes type)
        {
            switch (type)
            {
                case NotificationTypes.Smoke:
                    return new BOSCommon.ValueTypes.BOSEnum(typeof(SmokeEvent));
                case NotificationTypes.CarbonMonoxide:
                    return new BOSCommon.ValueTypes.BOSEnum(typeof(CarbonMonoxideEvent));
                case NotificationTypes.CarbonDioxide:
                    return new BOSCommon.ValueTypes.BOSEnum(typeof(CarbonDioxideEvent));
                case NotificationTypes.Heat:
                    return new BOSCommon.ValueTypes.BOSEnum(typeof(HeatEvent));
                case NotificationTypes.Flood:
                   return new BOSCommon.ValueTypes.BOSEnum(typeof(FloodEvent));
                case NotificationTypes.AccessControl:
                    return new BOSCommon.ValueTypes.BOSEnum(typeof(AccessControlEvent));
                case NotificationTypes.HomeSecurity:
                    return new BOSCommon.ValueTypes.BOSEnum(typeof(HomeSecurityEvent));
                case NotificationTypes.PowerManagement:
                    return new BOSCommon.ValueTypes.BOSEnum(typeof(PowerManagementEvent));
                case NotificationTypes.System:
                    return new BOSCommon.ValueTypes.BOSEnum(typeof(SystemEvent));
                case NotificationTypes.Emergency:
                    return new BOSCommon.ValueTypes.BOSEnum(typeof(EmergencyEvent));
                case NotificationTypes.Clock:
                    return new BOSCommon.ValueTypes.BOSEnum(typeof(ClockEvent));
                case NotificationTypes.Appliance:
                    return new BOSCommon.ValueTypes.BOSEnum(typeof(ApplianceEvent));
                case NotificationTypes.HomeHealth:
                    return new BOSCommon.ValueTypes.BOSEnum(typeof(HomeHealthEvent));
                case NotificationTypes.Siren:
                    return new BOSCommon.ValueTypes.BOSEnum(typeof(SirenEvent));
                case NotificationTypes.WaterValve:
                    return new BOSCommon.ValueTypes.BOSEnum(typeof(WaterValveEvent));
                case NotificationTypes.WeatherAlarm:
                    return new BOSCommon.ValueTypes.BOSEnum(typeof(WeatherEvent));
                case NotificationTypes.Irrigation:
                    return new BOSCommon.ValueTypes.BOSEnum(typeof(IrrigationEvent));
                case NotificationTypes.GasAlarm:
                    return new BOSCommon.ValueTypes.BOSEnum(typeof(GasEvent));
                case NotificationTypes.PestControl:
                    return new BOSCommon.ValueTypes.BOSEnum(typeof(PestControl));
                case NotificationTypes.LightSensor:
                    return new BOSCommon.ValueTypes.BOSEnum(typeof(LightSensor));
                case NotificationTypes.WaterQualityMonitoring:
                    return new BOSCommon.ValueTypes.BOSEnum(typeof(WaterQualityMonitoring));
                case NotificationTypes.HomeMonitoring:
                    return new BOSCommon.ValueTypes.BOSEnum(typeof(HomeMonitoring));
                default:
                    return new BOSCommon.ValueTypes.BOSEnum();

            } 
        }
    }
}
