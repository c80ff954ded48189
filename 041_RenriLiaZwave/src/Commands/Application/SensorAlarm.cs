using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using RenriLia.Zwave.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Zwave.Commands.Application
{
	[NodeInfo(DisplayName = "Alarm Sensor", Icon = "DeviceNotification.svg", Info = "Alarm Sensor Command Class.", PreventDelete = true)]
	[Serializable()]
	public class SensorAlarm : CommandClassValue
	{

		public override byte CommandClassId { get { return (byte)CommandClasses.SENSOR_ALARM; } }


		private enum SensorAlarmCmd
		{
			Get = 1,
			Report = 2,
			SupportedGet = 3,
			SupportedReport = 4
		}
		public enum SenzorAlarmSensorTypes
		{
			GeneralPurposeAlarm = 0x00,
			SmokeAlarm = 0x01,
			CoAlarm = 0x02,
			Co2Alarm = 0x03,
			HeatAlarm = 0x04,
			WaterLeakAlarm = 0x05,
			ReturnFirstAlarmOnSupportedList = 0xFF

		}
		#region Settings

		private bool _statusFromBasic;
		/// <summary>
		/// When enabling this setting, it will change the "Get Status" setting to RequestAfterBasicChange, and disable
		/// status from basic reports. This is needed for migrating old workflows, and will be removed in the future.
		/// </summary>
		[NodeSetting("Status From Basic", Category = "Status", Hidden = true)]
		public bool StatusFromBasic
		{
			get { return _statusFromBasic; }
			set
			{
				_statusFromBasic = value;
				OnPropertyChanged();
			}
		}

		private GetStatusEnum _getStatus;
		[NodeSetting("Get Status", Category = "Status")]
		public GetStatusEnum GetStatus
		{
			get { return _getStatus; }
			set
			{
				_getStatus = value;
				OnPropertyChanged();
			}
		}
		[NodeSetting("Sensor Type", Description = "Type of Sensor.", ReadOnly = true, Category = "Settings")]
		public SenzorAlarmSensorTypes SensorType
		{
			get
			{
				return sensorType;
			}
			set
			{
				sensorType = value;
				OnPropertyChanged();

			}
		}
		private SenzorAlarmSensorTypes sensorType;

		#endregion Settings

		#region Other Values

		private bool _state;
		[NodeValue("State", Template = "Alert", Description = "Value of sensor alarm output", ReadOnly = true)]
		public bool State
		{
			get
			{
				return _state;
			}
			set
			{
				_state = value;
				OnPropertyChanged();

			}
		}

		private int _value;
		[NodeValue("Value", Template = "Label", Description = "", ReadOnly = true)]
		public int Value
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
				OnPropertyChanged();

			}
		}

		#endregion Other Values

		public SensorAlarm()
		{
		}

		public SensorAlarm(SerializationInfo info, StreamingContext ctxt) :
			base(info, ctxt)
		{
		}

		protected override void OnCreate()
		{
			base.OnCreate();
			//Set default value of sensor type, as the first alarm on the supported list might not be 0
			SensorType = SenzorAlarmSensorTypes.GeneralPurposeAlarm;
		}
		protected override void OnInit()
		{
			base.OnInit();

			// Restores the last known Value and State so the node shows a value before the device
			// answers.
			Value = (int)Host.GetSavedValue("Value", Value);
			State = (bool)Host.GetSavedValue("State", State);

			// Turns the hidden legacy flag into the RequestAfterBasicChange mode once and then
			// clears it, so the migration does not run again.
			if (StatusFromBasic)
			{
				StatusFromBasic = false;
				GetStatus = GetStatusEnum.RequestAfterBasicChange;
			}
		}

		public override void RequestValue()
		{
			GetCommand(SensorAlarmCmd.Get, SensorAlarmCmd.Report, OnReport, [(byte)SensorType]);
		}
		public override void PollValue()
		{
			PollCommand(SensorAlarmCmd.Get, SensorAlarmCmd.Report, OnReport, [(byte)SensorType]);
		}

		public override void ConfigureCommandClass()
		{
			// Don't configure a report slave that only has one instance.
			if (Slave)
			{
				RequestValue();
				return;
			}

			GetCommand(SensorAlarmCmd.SupportedGet, SensorAlarmCmd.SupportedReport, OnSupportedReport);

		}

		public override void OnStatusReceived(byte[] data)
		{
			// 0x02 is the Report command, so only reports go on to OnReport.
			if (0x02 == data[0])
			{
				OnReport(data);
			}
		}
		private bool OnSupportedReport(byte[] data)
		{
			// data[1] holds the number of bitmask bytes, and the masks start at data[2]. The loop
			// runs one byte past that count, and the length check stops it at the end of the
			// array.
			int maxBitMaskLength = data[1];
			List<int> alarmTypes = [];
			for (int bitMaskLength = 0; bitMaskLength <= maxBitMaskLength; bitMaskLength++)
			{
				for (int bit = 0; bit < 8; bit++)
				{
					if (bitMaskLength + 2 >= data.Length)
					{
						break;
					}
					//Check if bit from sensor type bit mask is set
					if ((data[bitMaskLength + 2] & (1 << bit)) != 0)
					{
						// The bit index becomes the sensor type, so only types 0 to 7 can be
						// found. For example, mask byte 0x22 gives types 1 and 5, but a set bit in
						// a second mask byte still adds 0 to 7 again.
						alarmTypes.Add(bit);
					}
				}
			}

			// The first supported type takes over this node, and each further type gets its own
			// node. Types that already have a node on the same instance are skipped, so running
			// this again adds no duplicates.
			for (int i = 0; i < alarmTypes.Count; i++)
			{
				SenzorAlarmSensorTypes sensorType = (SenzorAlarmSensorTypes)alarmTypes[i];
				if (0 == i)
				{
					// Existing node might have different type.
					SensorType = sensorType;

					// Update name.
					RenameCommand(SensorType.ToString());

					// Initial value request.
					RequestValue();
				}
				else if (!Node.ValueNodes.Any(x => x is SensorAlarm sa && sa.SensorType == sensorType && sa.Instance == Instance))
				{
					SensorAlarm sensorAlarm = new()
					{
						SensorType = sensorType,
					};

					// Create new node with different type.
					AddCommand(sensorAlarm, sensorAlarm.SensorType);
				}
			}

			return true;
		}
		private bool OnReport(byte[] data)
		{
			// A report is only taken when its sensor type byte matches this node's type. Reports
			// for other alarm types return false and leave Value unchanged.
			if (data[2] == (int)SensorType)
			{
				Value = data[3];
				// State is true for any nonzero level, so a report value of 0xFF and a value of 1
				// both raise the alert.
				State = Value != 0;
				SetConfigured();
				return true;
			}
			return false;
		}
		public override void BasicStatusReceived(byte instance, byte[] data)
		{
			if (GetStatus == GetStatusEnum.Ignore)
			{
				return;
			}

			if (GetStatus == GetStatusEnum.FromBasic)
			{
				// On a multi-instance node the basic payload is applied only for the
				// matching instance, with data[1] taken as the alarm level.
				if (Node.IsMultiInstance())
				{
					if (Instance == instance)
					{
						Value = data[1];
						State = Value != 0;
					}
				}
				else
				{
					// On a single-instance node data[1] is taken as the alarm level. Change
					// notifications are forced even when the value is unchanged.
					byte statusData = data[1];
					Value = statusData;
					State = Value != 0;
					Host.ForcePropertyChange(nameof(Value));
					Host.ForcePropertyChange(nameof(State));
				}
			}
			else if (GetStatus == GetStatusEnum.RequestAfterBasicChange)
			{
				// We just check command classes with same node.
				if (Node.IsMultiInstance())
				{
					RequestValue();
				}
				else
				{
					byte statusData = data[1];
					Value = statusData;
					State = Value != 0;
				}
			}
		}
	}
}
