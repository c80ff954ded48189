/*
 * Represents an eight-byte date-and-time data point whose fields are held as separate properties
 * instead of in ValueObject. Received bytes pass through GetReceivedValue unchanged, and
 * DataChanged splits them into year, month, day, weekday, time, the status flags and the
 * clock-quality bit. GetSendData works the other way but reads the properties rather than its
 * argument, clamping out-of-range ones and writing the clamped values back. MinuteTick fills the
 * properties from the given time and the host's working-day value, then sends them on the
 * configured minute schedule.
 */
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;
using System;
using System.Runtime.Serialization;

namespace RenriLia.EIB.DPT
{
	[Serializable]
	[NodeInfo(DisplayName = "019.000 Date Time", Icon = "DeviceDate.svg", Info = "Object for exchanging data with values of type DPTDateTimeType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
	public sealed class DPTDateTime : EIBDataPoint
	{
		private DPTDateTimeType _valueType;

		private bool _sendSystemTime;

		private int _sendSystemTimeInterval;

		/// <summary>
		/// Field values are set by DataChanged from the bus and by MinuteTick from the clock, and
		/// GetSendData reads them.
		/// </summary>
		private int _year;

		private int _month;

		private int _dayOfMonth;

		private DPTDateTimeDayOfWeek _dayOfWeek;

		private int _hourOfDay;

		private int _minutes;

		private int _seconds;

		/// <summary>
		/// These status flags map one-to-one to the bits of byte 6, from Fault at 0x80 down to
		/// StandardSummerTime at 0x01.
		/// </summary>
		private bool _fault;

		private bool _workingDay;

		private bool _noWorkingDay;

		private bool _noYear;

		private bool _noDate;

		private bool _noDayOfWeek;

		private bool _noTime;

		private bool _standardSummerTime;

		/// <summary>
		/// Stored in the top bit of byte 7.
		/// </summary>
		private bool _qualityOfClock;

		public DPTDateTime()
		{
		}

		public DPTDateTime(SerializationInfo info, StreamingContext ctxt)
			: base(info, ctxt)
		{
		}

		/// <summary>
		/// ValueObject starts as an empty eight-byte buffer. SendSystemTime is not enabled here, so
		/// clock sending stays off until it is set.
		/// </summary>
		protected override void OnCreate()
		{
			base.OnCreate();
			ValueObject = new byte[8];
			ValueType = DPTDateTimeType.DateTime;
		}

		[NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
		public DPTDateTimeType ValueType
		{
			get
			{
				return _valueType;
			}
			set
			{
				_valueType = value;
				OnPropertyChanged("ValueType");
			}
		}

		[NodeSetting(DisplayName = "Send System Time", Category = "System Time", Description = "Enable system time sending.")]
		public bool SendSystemTime
		{
			get
			{
				return _sendSystemTime;
			}
			set
			{
				_sendSystemTime = value;
				OnPropertyChanged("SendSystemTime");
			}
		}

		[NodeSetting(DisplayName = "Send System Time Interval", Category = "System Time", Description = "Time interval in minutes for sending the system time.")]
		public int SendSystemTimeInterval
		{
			get
			{
				return _sendSystemTimeInterval;
			}
			set
			{
				_sendSystemTimeInterval = value;
				OnPropertyChanged("SendSystemTimeInterval");
			}
		}

		/// <summary>
		/// These setters only store and notify; none of them sends, so changes reach the bus only
		/// through callers of GetSendData such as MinuteTick.
		/// </summary>
		[NodeValue(DisplayName = "Year", Description = "Current year.")]
		public int Year
		{
			get
			{
				return _year;
			}
			set
			{
				_year = value;
				OnPropertyChanged("Year");
			}
		}

		[NodeValue(DisplayName = "Month", Description = "Current month.")]
		public int Month
		{
			get
			{
				return _month;
			}
			set
			{
				_month = value;
				OnPropertyChanged("Month");
			}
		}

		[NodeValue(DisplayName = "Day Of Month", Description = "Current day of month.")]
		public int DayOfMonth
		{
			get
			{
				return _dayOfMonth;
			}
			set
			{
				_dayOfMonth = value;
				OnPropertyChanged("DayOfMonth");
			}
		}

		[NodeValue(DisplayName = "Day Of Week", Description = "Current day of week.")]
		public DPTDateTimeDayOfWeek DayOfWeek
		{
			get
			{
				return _dayOfWeek;
			}
			set
			{
				_dayOfWeek = value;
				OnPropertyChanged("DayOfWeek");
			}
		}

		[NodeValue(DisplayName = "Hour Of Day", Description = "Current hour of day.")]
		public int HourOfDay
		{
			get
			{
				return _hourOfDay;
			}
			set
			{
				_hourOfDay = value;
				OnPropertyChanged("HourOfDay");
			}
		}

		[NodeValue(DisplayName = "Minutes", Description = "Current minutes.")]
		public int Minutes
		{
			get
			{
				return _minutes;
			}
			set
			{
				_minutes = value;
				OnPropertyChanged("Minutes");
			}
		}

		[NodeValue(DisplayName = "Seconds", Description = "Current seconds.")]
		public int Seconds
		{
			get
			{
				return _seconds;
			}
			set
			{
				_seconds = value;
				OnPropertyChanged("Seconds");
			}
		}

		[NodeValue(DisplayName = "Fault", Description = "Fault is set if one ore more supported fields of the Date&Time information are corrupted")]
		public bool Fault
		{
			get
			{
				return _fault;
			}
			set
			{
				_fault = value;
				OnPropertyChanged("Fault");
			}
		}

		[NodeValue(DisplayName = "Working Day", Description = "False - bank day (no working day); True - working day")]
		public bool WorkingDay
		{
			get
			{
				return _workingDay;
			}
			set
			{
				_workingDay = value;
				OnPropertyChanged("WorkingDay");
			}
		}

		[NodeValue(DisplayName = "No Working Day", Description = "Indicates if Working Day field is not valid (true), or valid (false).")]
		public bool NoWorkingDay
		{
			get
			{
				return _noWorkingDay;
			}
			set
			{
				_noWorkingDay = value;
				OnPropertyChanged("NoWorkingDay");
			}
		}

		[NodeValue(DisplayName = "No Year", Description = "Indicates if Year field is not valid (true), or valid (false).")]
		public bool NoYear
		{
			get
			{
				return _noYear;
			}
			set
			{
				_noYear = value;
				OnPropertyChanged("NoYear");
			}
		}

		[NodeValue(DisplayName = "No Date", Description = "Indicates if Month and Day Of Month fields are not valid (true), or valid (false).")]
		public bool NoDate
		{
			get
			{
				return _noDate;
			}
			set
			{
				_noDate = value;
				OnPropertyChanged("NoDate");
			}
		}

		[NodeValue(DisplayName = "No Day Of Week", Description = "Indicates if Day Of Week field is not valid (true), or valid (false).")]
		public bool NoDayOfWeek
		{
			get
			{
				return _noDayOfWeek;
			}
			set
			{
				_noDayOfWeek = value;
				OnPropertyChanged("NoDayOfWeek");
			}
		}

		[NodeValue(DisplayName = "No Time", Description = "Indicates if Hour Of Day, Minutes and Seconds fields are not valid (true), or valid (false).")]
		public bool NoTime
		{
			get
			{
				return _noTime;
			}
			set
			{
				_noTime = value;
				OnPropertyChanged("NoTime");
			}
		}

		[NodeValue(DisplayName = "Standard Summer Time", Description = "SUTI is only an attribute for information / visualisation. In the hour field, summer-time correction is already considered. False - standard time; True - summer daylight saving time")]
		public bool StandardSummerTime
		{
			get
			{
				return _standardSummerTime;
			}
			set
			{
				_standardSummerTime = value;
				OnPropertyChanged("StandardSummerTime");
			}
		}

		[NodeValue(DisplayName = "Quality Of Clock", Description = "False - Clock without an external synchronisation signal; True - Clock with an external synchronisation signal (like DCF77, videotext, etc.)")]
		public bool QualityOfClock
		{
			get
			{
				return _qualityOfClock;
			}
			set
			{
				_qualityOfClock = value;
				OnPropertyChanged("QualityOfClock");
			}
		}

		/// <summary>
		/// Bytes are passed through untouched; decoding happens in DataChanged.
		/// </summary>
		public override object GetReceivedValue(byte[] data)
		{
			return data;
		}

		/// <summary>
		/// Needs at least eight bytes, since bytes 0 through 7 are all read.
		/// </summary>
		public override void DataChanged(object newValue)
		{
			byte[] data = (byte[])newValue;
			// Byte 0 counts years from 1900, so 0 to 255 covers 1900 to 2155, the same range
			// GetSendData clamps to.
			int year = data[0] + 1900;
			int month = data[1] & 0xF;
			int day_of_month = data[2] & 0x1F;
			// Byte 3 holds the weekday in its top three bits and the hour in the low five, so 0x6B
			// gives weekday 3 and hour 11.
			int day_of_week = (data[3] & 0xE0) >> 5;
			int hour = data[3] & 0x1F;
			int minutes = data[4] & 0x3F;
			int seconds = data[5] & 0x3F;
			// Byte 6 carries one flag per bit, highest bit first.
			bool fault = (data[6] & 0x80) > 0;
			bool working_day = (data[6] & 0x40) > 0;
			bool no_working_day = (data[6] & 0x20) > 0;
			bool no_year = (data[6] & 0x10) > 0;
			bool no_date = (data[6] & 0x08) > 0;
			bool no_day_of_week = (data[6] & 0x04) > 0;
			bool no_time = (data[6] & 0x02) > 0;
			bool standard_summer_time = (data[6] & 0x01) > 0;
			bool quality_of_clock = (data[7] & 0x80) > 0;
			// Enum.ToObject accepts any of the eight possible three-bit values, whether or not the
			// enum names it.
			DPTDateTimeDayOfWeek day_of_week_enum = (DPTDateTimeDayOfWeek)Enum.ToObject(typeof(DPTDateTimeDayOfWeek), day_of_week);
			// Each assignment raises its own property-change notification, in this order.
			Year = year;
			Month = month;
			DayOfMonth = day_of_month;
			DayOfWeek = day_of_week_enum;
			HourOfDay = hour;
			Minutes = minutes;
			Seconds = seconds;
			Fault = fault;
			WorkingDay = working_day;
			NoWorkingDay = no_working_day;
			NoYear = no_year;
			NoDate = no_date;
			NoDayOfWeek = no_day_of_week;
			NoTime = no_time;
			StandardSummerTime = standard_summer_time;
			QualityOfClock = quality_of_clock;
		}

		/// <summary>
		/// The argument is ignored and the frame is built from the current properties. Clamping
		/// writes back to the properties, so Month 14 is sent as 12 and Month then reads 12, with a
		/// change notification.
		/// </summary>
		public override byte[] GetSendData(object value)
		{
			byte[] data = new byte[8];
			if (Year < 1900)
			{
				Year = 1900;
			}
			if (Year > 2155)
			{
				Year = 2155;
			}
			// A Year of 2024 is sent as byte 124.
			data[0] = (byte)(Year - 1900);
			if (Month > 12)
			{
				Month = 12;
			}
			if (Month < 1)
			{
				Month = 1;
			}
			data[1] = (byte)Month;
			if (DayOfMonth > 31)
			{
				DayOfMonth = 31;
			}
			if (DayOfMonth < 1)
			{
				DayOfMonth = 1;
			}
			data[2] = (byte)DayOfMonth;
			// The hour is allowed up to 24, not 23.
			if (HourOfDay > 24)
			{
				HourOfDay = 24;
			}
			if (HourOfDay < 0)
			{
				HourOfDay = 0;
			}
			// The weekday goes into bits 5 to 7 and the hour is added into bits 0 to 4, so weekday
			// 3 and hour 11 give 0x6B.
			byte day_of_week_tmp = (byte)DayOfWeek;
			data[3] = (byte)(day_of_week_tmp << 5);
			data[3] = (byte)(data[3] + HourOfDay);
			if (Minutes > 59)
			{
				Minutes = 59;
			}
			if (Minutes < 0)
			{
				Minutes = 0;
			}
			data[4] = (byte)Minutes;
			if (Seconds > 59)
			{
				Seconds = 59;
			}
			if (Seconds < 0)
			{
				Seconds = 0;
			}
			data[5] = (byte)Seconds;
			// Bytes 6 and 7 start at zero in the new array, so each set flag is OR-ed in and clear
			// flags stay zero.
			if (Fault)
			{
				data[6] |= 0x80;
			}
			if (WorkingDay)
			{
				data[6] |= 0x40;
			}
			if (NoWorkingDay)
			{
				data[6] |= 0x20;
			}
			if (NoYear)
			{
				data[6] |= 0x10;
			}
			if (NoDate)
			{
				data[6] |= 0x08;
			}
			if (NoDayOfWeek)
			{
				data[6] |= 0x04;
			}
			if (NoTime)
			{
				data[6] |= 0x02;
			}
			if (StandardSummerTime)
			{
				data[6] |= 0x01;
			}
			if (QualityOfClock)
			{
				data[7] |= 0x80;
			}
			return data;
		}

		/// <summary>
		/// Runs only while connected, with sending enabled, an interval above zero and the minute a
		/// multiple of it. The properties are overwritten from the given time before the frame is
		/// built.
		/// </summary>
		public override void MinuteTick(DateTime time)
		{
			base.MinuteTick(time);
			int minute = time.Minute;
			if (KNX != null && KNX.Connected && SendSystemTime && SendSystemTimeInterval > 0 && minute % SendSystemTimeInterval == 0)
			{
				Year = time.Year;
				Month = time.Month;
				DayOfMonth = time.Day;
				// The wire value counts Monday as 1 through Sunday as 7.
				DayOfWeek = (DPTDateTimeDayOfWeek)(time.DayOfWeek == System.DayOfWeek.Sunday ? 7 : (int)time.DayOfWeek);
				HourOfDay = time.Hour;
				Minutes = time.Minute;
				Seconds = time.Second;
				// The working-day bit comes from the host's General\Time node, not from the clock;
				// its IsWorkingDay value is cast straight to bool.
				WorkingDay = (bool)(Host.MainNode.GetNode("General\\Time", true).GetValue("IsWorkingDay"));
				// GetSendData ignores its argument, so the frame comes from the properties just
				// set. NoWorkingDay and the other flags keep whatever they held.
				OnDataSend(GetSendData(time), false);
			}
		}

		/// <summary>
		/// Undefined numbers leave ValueType unchanged.
		/// </summary>
		public override void SetValueType(int typeNumber)
		{
			if (Enum.IsDefined(typeof(DPTDateTimeType), typeNumber))
			{
				ValueType = (DPTDateTimeType)typeNumber;
			}
		}
	}
}
