/*
 * Keeps one boolean sensor reading for a node. The reading is restored from saved values on init.
 * It is then updated from Report frames, whether asked for or received as status, and from basic
 * status frames in the way the "Get Status" setting picks. With RequestAfterBasicChange on a
 * multi-instance node, a fresh Get is sent instead of trusting the basic payload.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using RenriLia.Zwave.Common;

namespace RenriLia.Zwave.Commands.Application
{
	[NodeInfo(DisplayName = "Binary Sensor", Icon = "DigitalInput.svg", Info = "Binary sensor Command Class.", PreventDelete = true)]
	[Serializable()]
	public class SensorBinary : CommandClassValue
	{
		public override byte CommandClassId { get { return (byte)CommandClasses.SENSOR_BINARY; } }

		private enum SensorBinaryCmd
		{
			Get = 0x02,
			Report = 0x03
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

		#endregion Settings

		#region Other Values

		private bool _value;
		[NodeValue("Value", Template = "Label", Description = "Value of the dimmer output.", ReadOnly = true)]
		public bool Value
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

		public SensorBinary()
		{
		}

		public SensorBinary(SerializationInfo info, StreamingContext ctxt) :
			base(info, ctxt)
		{
		}

		protected override void OnInit()
		{
			base.OnInit();

			Value = (bool)Host.GetSavedValue("Value", Value);

			// This is a one-time migration: the flag clears itself and switches GetStatus to
			// RequestAfterBasicChange, so later inits skip this block.
			if (StatusFromBasic)
			{
				StatusFromBasic = false;
				GetStatus = GetStatusEnum.RequestAfterBasicChange;
			}
		}

		public override void RequestValue()
		{
			// The Get carries no payload, so the reply is read by OnReport alone.
			GetCommand(SensorBinaryCmd.Get, SensorBinaryCmd.Report, OnReport, null);
		}
		public override void PollValue()
		{
			PollCommand(SensorBinaryCmd.Get, SensorBinaryCmd.Report, OnReport, null);
		}
		public override void OnStatusReceived(byte[] data)
		{
			// Only frames whose first byte is Report (0x03) are applied; any other frame is
			// ignored.
			if (data[0] == (byte)SensorBinaryCmd.Report)
			{
				OnReport(data);
			}
		}
		/// <summary>
		/// Any nonzero byte at data[1] counts as true; for example {0x03, 0xFF} gives true and
		/// {0x03, 0x00} gives false. It always returns true and marks the class configured.
		/// </summary>
		private bool OnReport(byte[] data)
		{
			Value = data[1] != 0;
			SetConfigured();
			return true;
		}

		public override void BasicStatusReceived(byte instance, byte[] data)
		{
			if (GetStatus == GetStatusEnum.Ignore)
			{
				return;
			}
			if (GetStatus == GetStatusEnum.FromBasic)
			{
				if (Node.IsMultiInstance())
				{
					if (Instance == instance)
					{
						// Basic payloads go through the same parser, so their data[1] is taken as
						// the sensor state.
						OnReport(data);
					}
				}
				else
				{
					OnReport(data);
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
					OnReport(data);
				}
			}
		}
	}
}
