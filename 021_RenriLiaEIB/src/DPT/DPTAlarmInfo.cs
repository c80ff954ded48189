/*
 * Maps a six-byte KNX alarm-info frame to and from node-visible properties. DataChanged splits an
 * incoming byte array into log number, priority, application area, error class and two bit-flag
 * bytes. GetSendData packs the same properties back into six bytes. GetReceivedValue passes the
 * raw frame through, so DataChanged receives the bytes as they came from the bus. Every property
 * setter raises OnPropertyChanged, so decoding a frame notifies each field in turn, and encoding
 * can also notify when it clamps an out-of-range number. ValueType is a sub-type setting only and
 * is not read by either conversion.
 */
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;
using System;

namespace RenriLia.EIB.DPT
{
    [Serializable]
    [NodeInfo(DisplayName = "219.000 Alarm Info", Icon ="DeviceAlarmInfo.svg", Info = "Object for exchanging data with values of type DPTAlarmInfoType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
    public sealed class DPTAlarmInfo : EIBDataPoint
    {
        #region Private fields

        /// <summary>
        /// Backing fields for the decoded frame. In this class they are written only through the
        /// public setters, so each change raises a property notification.
        /// </summary>
        private DPTAlarmInfoType valueType_;
        private int logNumber_;
        private DPTAlarmInfoPriority alarmPriority_;
        private int applicationArea_;
        private int errorClass_;
        private bool ackSup_;
        private bool timeStampSup_;
        private bool alarmTextSup_;
        private bool errorCodeSup_;
        private bool inAlarm_;
        private bool alarmUnAck_;
        private bool locked_;

        #endregion

        #region Ctor

        public DPTAlarmInfo()
            : base()
        {

        }
        public DPTAlarmInfo(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
            : base(info, ctxt)
        {

        }

        /// <summary>
        /// A newly created node starts with the AlarmInfo sub-type and a long zero as its stored
        /// value object.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            this.ValueType = DPTAlarmInfoType.AlarmInfo;
            this.ValueObject = (long)0;
        }

        #endregion

        #region Public properties

        [NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
        public DPTAlarmInfoType ValueType
        {
            get
            {
                return this.valueType_;
            }
            set
            {
                this.valueType_ = value;
                OnPropertyChanged(nameof(this.ValueType));
            }
        }

        [NodeValue(DisplayName = "Log Number", Description = "Log Number.")]
        public int LogNumber
        {
            get
            {
                return this.logNumber_;
            }
            set
            {
                this.logNumber_ = value;
                OnPropertyChanged(nameof(this.LogNumber));
            }
        }

        [NodeValue(DisplayName = "Alarm Priority", Description = "Alarm Priority.")]
        public DPTAlarmInfoPriority AlarmPriority
        {
            get
            {
                return this.alarmPriority_;
            }
            set
            {
                this.alarmPriority_ = value;
                OnPropertyChanged(nameof(this.AlarmPriority));
            }
        }

        [NodeValue(DisplayName = "Application Area", Description = "Log Number.")]
        public int ApplicationArea
        {
            get
            {
                return this.applicationArea_;
            }
            set
            {
                this.applicationArea_ = value;
                OnPropertyChanged(nameof(this.ApplicationArea));
            }
        }

        [NodeValue(DisplayName = "Error Class", Description = "Log Number.")]
        public int ErrorClass
        {
            get
            {
                return this.errorClass_;
            }
            set
            {
                this.errorClass_ = value;
                OnPropertyChanged(nameof(this.ErrorClass));
            }
        }

        [NodeValue(DisplayName = "Ack_Sup", Description = "0 = False, 1 = True")]
        public bool AckSup
        {
            get
            {
                return this.ackSup_;
            }
            set
            {
                this.ackSup_ = value;
                OnPropertyChanged(nameof(this.AckSup));
            }
        }

        [NodeValue(DisplayName = "TimeStamp_Sup", Description = "0 = False, 1 = True")]
        public bool TimeStampSup
        {
            get
            {
                return this.timeStampSup_;
            }
            set
            {
                this.timeStampSup_ = value;
                OnPropertyChanged(nameof(this.TimeStampSup));
            }
        }

        [NodeValue(DisplayName = "AlarmText_Sup", Description = "0 = False, 1 = True")]
        public bool AlarmTextSup
        {
            get
            {
                return this.alarmTextSup_;
            }
            set
            {
                this.alarmTextSup_ = value;
                OnPropertyChanged(nameof(this.AlarmTextSup));
            }
        }

        [NodeValue(DisplayName = "ErrorCode_Sup", Description = "0 = False, 1 = True")]
        public bool ErrorCodeSup
        {
            get
            {
                return this.errorCodeSup_;
            }
            set
            {
                this.errorCodeSup_ = value;
                OnPropertyChanged(nameof(this.ErrorCodeSup));
            }
        }

        [NodeValue(DisplayName = "In Alarm", Description = "0 = False, 1 = True")]
        public bool InAlarm
        {
            get
            {
                return this.inAlarm_;
            }
            set
            {
                this.inAlarm_ = value;
                OnPropertyChanged(nameof(this.InAlarm));
            }
        }

        [NodeValue(DisplayName = "Alarm UnAck", Description = "0 = False, 1 = True")]
        public bool AlarmUnAck
        {
            get
            {
                return this.alarmUnAck_;
            }
            set
            {
                this.alarmUnAck_ = value;
                OnPropertyChanged(nameof(this.AlarmUnAck));
            }
        }

        [NodeValue(DisplayName = "Locked", Description = "0 = False, 1 = True")]
        public bool Locked
        {
            get
            {
                return this.locked_;
            }
            set
            {
                this.locked_ = value;
                OnPropertyChanged(nameof(this.Locked));
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// newValue is expected to be the byte array returned by GetReceivedValue, with at least
        /// six bytes. Bytes 0 to 3 are read as whole numbers and bytes 4 and 5 as bit sets. Every
        /// value is decoded into a local first and assigned afterwards, so property notifications
        /// start only after the whole frame has been read.
        /// </summary>
        public override void DataChanged(object newValue)
        {
            var data = (byte[])newValue;

            var logNumber = (int)data[0];
            // Enum.ToObject accepts any byte, so a priority byte with no matching
            // DPTAlarmInfoPriority member still yields an enum value holding that number.
            var alarmPriority = (DPTAlarmInfoPriority)Enum.ToObject(typeof(DPTAlarmInfoPriority), data[1]);
            var applicationArea = (int)data[2];
            var errorClass = (int)data[3];
            // Byte 4 carries the support flags in its low four bits. For example, 0x0B sets
            // AckSup, TimeStampSup and ErrorCodeSup and leaves AlarmTextSup false.
            var ackSup = (data[4] & 0x01) > 0;
            var tsSup = (data[4] & 0x02) > 0;
            var atSup = (data[4] & 0x04) > 0;
            var ecSup = (data[4] & 0x08) > 0;

            // Byte 5 carries the state flags in its low three bits; higher bits in either flag
            // byte are ignored.
            var inAlarm = (data[5] & 0x01) > 0;
            var alarmUnAck = (data[5] & 0x02) > 0;
            var locked = (data[5] & 0x04) > 0;

            this.LogNumber = logNumber;
            this.AlarmPriority = alarmPriority;
            this.ApplicationArea = applicationArea;
            this.ErrorClass = errorClass;
            this.AckSup = ackSup;
            this.TimeStampSup = tsSup;
            this.AlarmTextSup = atSup;
            this.ErrorCodeSup = ecSup;

            this.InAlarm = inAlarm;
            this.AlarmUnAck = alarmUnAck;
            this.Locked = locked;
        }

        /// <summary>
        /// Returns the raw frame unchanged so that DataChanged does the decoding.
        /// </summary>
        public override object GetReceivedValue(byte[] data)
        {
            return data;
        }

        /// <summary>
        /// The value argument is not read; the frame is built from the current properties. Numbers
        /// outside 0 to 255 are clamped by writing the bound back through the property setter. So
        /// sending with a LogNumber of 300 stores 255, raises a change notification and puts 0xFF
        /// in byte 0.
        /// </summary>
        public override byte[] GetSendData(object value)
        {
            byte[] result = new byte[6];

            if (this.LogNumber < 0)
                this.LogNumber = 0;
            if (this.LogNumber > 255) 
                this.LogNumber = 255;
            result[0] = (byte)this.LogNumber;
            // The priority is cast straight to a byte with no range check.
            result[1] = (byte)this.AlarmPriority;
            if (this.ApplicationArea < 0) this.ApplicationArea = 0;
            if (this.ApplicationArea > 255) this.ApplicationArea = 255;
            result[2] = (byte)this.ApplicationArea;
            if (this.ErrorClass < 0) this.ErrorClass = 0;
            if (this.ErrorClass > 255) this.ErrorClass = 255;
            result[3] = (byte)this.ErrorClass;
            // Adding to the zeroed byte acts as a bitwise OR because each bit is added at most
            // once. AckSup and ErrorCodeSup together give 0x09.
            if (this.AckSup) result[4] += 0x01;
            if (this.TimeStampSup) result[4] += 0x02;
            if (this.AlarmTextSup) result[4] += 0x04;
            if (this.ErrorCodeSup) result[4] += 0x08;
            if (this.InAlarm) result[5] += 0x01;
            if (this.AlarmUnAck) result[5] += 0x02;
            if (this.Locked) result[5] += 0x04;

            return result;
        }

        /// <summary>
        /// Only numbers that are members of DPTAlarmInfoType change the sub-type; any other number
        /// is ignored without error.
        /// </summary>
        public override void SetValueType(int typeNumber)
        {
            if (Enum.IsDefined(typeof(DPTAlarmInfoType), typeNumber))
            {
                this.ValueType = (DPTAlarmInfoType)typeNumber;
            }
        }
        #endregion
    }
}
