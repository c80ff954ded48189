/*
 * Represents a three-byte date data point. GetSendData packs a DateTime into day, month and
 * year-offset bytes, and GetReceivedValue unpacks received bytes back into a DateTime. The Value
 * property either stores a date or hands it to OnDataSend, depending on
 * PropertiesSetterActionEnabled. MinuteTick can push the current date on a minute schedule set by
 * SendSystemTime and SendSystemTimeInterval, and ConvertSettings fills in that schedule for stored
 * settings that lack SendSystemTime.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Obsolete;
using RenriLia.EIB.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RenriLia.EIB.DPT
{
	[Serializable]
	[NodeInfo(DisplayName = "011.000 Date", Icon = "DeviceDate.svg", Info = "Object for exchanging data with values of type DPTDateType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
	public sealed class DPTDate : EIBDataPoint, IConvertSettings
	{
		private DPTDateType _valueType;
		private bool _sendSystemTime;
		private int _sendSystemTimeInterval;

		public DPTDate()
		{
			ValueObject = new DateTime(2000, 1, 1);
		}

		public DPTDate(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		/// <summary>
		/// New nodes start on 2000-01-01 and send the system date every minute.
		/// </summary>
		protected override void OnCreate()
		{
			base.OnCreate();
			ValueObject = new DateTime(2000, 1, 1);
			SendSystemTime = true;
			SendSystemTimeInterval = 1;
			ValueType = DPTDateType.Date;
		}

		[NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
		public DPTDateType ValueType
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

		[NodeValue(DisplayName = "Value", Description = "Current object's value.")]
		public DateTime Value
		{
			get
			{
				return (DateTime)ValueObject;
			}
			set
			{
				// When setter actions are disabled the date is only stored; otherwise it goes to
				// OnDataSend and ValueObject is not assigned here.
				if (!PropertiesSetterActionEnabled)
				{
					ValueObject = value;
					return;
				}
				OnDataSend(value, false);
			}
		}

		/// <summary>
		/// Fires when the minute is a multiple of the interval: with an interval of 15, minutes 0,
		/// 15, 30 and 45 send. The interval &gt; 0 check also keeps the modulo from dividing by
		/// zero. Only the date part is sent, through the Value setter.
		/// </summary>
		public override void MinuteTick(DateTime time)
		{
			base.MinuteTick(time);
			int minute = time.Minute;
			if (KNX?.Connected == true && SendSystemTime && SendSystemTimeInterval > 0 && minute % SendSystemTimeInterval == 0)
			{
				Value = time.Date;
			}
		}

		/// <summary>
		/// Byte 0 is the day, byte 1 the month and byte 2 the year minus 2000, so 0x0F 0x06 0x18
		/// gives 2024-06-15. Fewer than three bytes yield 2000-01-01.
		/// </summary>
		public override object GetReceivedValue(byte[] data)
		{
			if (data.Length < 3)
			{
				return new DateTime(2000, 1, 1);
			}
			int year = Convert.ToInt32(data[2]) + 2000;
			int month = Convert.ToInt32(data[1]);
			int day = Convert.ToInt32(data[0]);
			return new DateTime(year, month, day);
		}

		public override byte[] GetSendData(object value)
		{
			byte[] data = new byte[3];
			DateTime dtime = (DateTime)value;
			int day = dtime.Day;
			int month = dtime.Month;
			int year = dtime.Year - 2000;
			// Only years 2000 to 2089 are written; any other year leaves byte 2 at zero.
			if (year < 90 && year >= 0)
			{
				data[2] = Convert.ToByte(year);
			}
			data[1] = Convert.ToByte(month);
			data[0] = Convert.ToByte(day);
			return data;
		}

		/// <summary>
		/// When no SendSystemTime entry exists but a positive integer interval does, turns sending
		/// on and reads the interval as milliseconds converted to whole minutes. For example,
		/// 120000 becomes 2, 90000 becomes 1 by integer division, and anything under 60000 becomes
		/// 1. The input list is changed in place and returned.
		/// </summary>
		public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
		{
			NodeSettingData sysTimeSetting = input.FirstOrDefault((x) => x.Name == "SendSystemTime");
			if (sysTimeSetting == null)
			{
				NodeSettingData intervalSetting = input.FirstOrDefault((x) => x.Name == "SendSystemTimeInterval");
				if (intervalSetting?.Value is int interval && interval > 0)
				{
					input.Add(new NodeSettingData("SendSystemTime", true));
					if (interval >= 60000)
					{
						intervalSetting.Value = interval / 60000;
					}
					else
					{
						intervalSetting.Value = 1; // Once in one minute.
					}
				}
			}
			return input;
		}

		/// <summary>
		/// Numbers not defined in DPTDateType are ignored and the current ValueType stays.
		/// </summary>
		public override void SetValueType(int typeNumber)
		{
			if (Enum.IsDefined(typeof(DPTDateType), typeNumber))
			{
				ValueType = (DPTDateType)typeNumber;
			}
		}
	}
}
