/*
 * Represents a one-byte data point packing two counters of 0 to 3, with Busy in bits 4 and 5 and
 * Nak in bits 0 and 1. Setting either property clamps it and, when setter actions are enabled,
 * sends the whole byte built from both fields. DataChanged decodes received bytes into the fields
 * without sending.
 */
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;
using System;
using System.Runtime.Serialization;

namespace RenriLia.EIB.DPT
{
	[Serializable]
	[NodeInfo(DisplayName = "025.1000 Double Nibble", Icon = "DeviceInteger.svg", Info = "Object for exchanging data with values of type DPTDoubleNibble.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
	public sealed class DPTDoubleNibble : EIBDataPoint
	{
		// Internal fields.
		private int _busy;
		private int _nak;

		public DPTDoubleNibble()
		{
		}

		public DPTDoubleNibble(SerializationInfo info, StreamingContext ctxt)
			: base(info, ctxt)
		{
		}

		protected override void OnCreate()
		{
			base.OnCreate();
			ValueObject = new byte[1];
		}

		[NodeValue(DisplayName = "Busy", Description = "Number of busy repetitions.")]
		public int Busy
		{
			get { return _busy; }
			set { SetFieldAndSend(ref _busy, ClampField(value)); }
		}

		[NodeValue(DisplayName = "Nak", Description = "Number of nak repetitions.")]
		public int Nak
		{
			get { return _nak; }
			set { SetFieldAndSend(ref _nak, ClampField(value)); }
		}

		public override object GetReceivedValue(byte[] data)
		{
			return data;
		}

		public override void DataChanged(object newValue)
		{
			if (newValue is not byte[] data || data.Length < 1)
			{
				return;
			}
			// Writes the fields directly so decoding does not trigger a send, then notifies both
			// properties.
			_busy = (data[0] >> 4) & 0x03;
			_nak = data[0] & 0x03;
			Host.ForcePropertyChange("Busy");
			Host.ForcePropertyChange("Nak");
		}

		public override byte[] GetSendData(object value)
		{
			// Busy 2 and Nak 3 give (2 << 4) | 3 = 0x23.
			return [(byte)(((ClampField(_busy) & 0x03) << 4) | (ClampField(_nak) & 0x03))];
		}

		/// <summary>
		/// Keeps values within two bits: -1 becomes 0 and 5 becomes 3.
		/// </summary>
		private static int ClampField(int value)
		{
			if (value < 0)
			{
				return 0;
			}
			if (value > 3)
			{
				return 3;
			}
			return value;
		}

		/// <summary>
		/// GetSendData ignores its argument and reads both fields, so the field must be assigned
		/// before the send.
		/// </summary>
		private void SetFieldAndSend<T>(ref T field, T value)
		{
			if (!PropertiesSetterActionEnabled)
			{
				field = value;
				return;
			}
			field = value;
			OnDataSend(GetSendData(ValueObject), false);
		}

		public override void SetValueType(int typeNumber)
		{
		}
	}
}
