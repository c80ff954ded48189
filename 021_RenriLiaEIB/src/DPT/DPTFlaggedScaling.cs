/*
 * Represents a two-byte data point: byte 0 is the set value and bit 0 of byte 1 is the channel
 * activation flag. DataChanged splits received bytes into SetValueFlaggedScaling and
 * ChannelActivation. GetSendData rebuilds the two bytes from those properties and ignores its
 * argument. The property setters only store and notify, so they do not send.
 */
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;
using System;
using System.Runtime.Serialization;

namespace RenriLia.EIB.DPT
{
	[Serializable]
	[NodeInfo(DisplayName = "239.000 Flagged Scaling", Icon = "DeviceString.svg", Info = "Object for exchanging data with values of type FlaggedScaling.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
	public sealed class DPTFlaggedScaling : EIBDataPoint
	{
		private DPTFlaggedScalingType _valueType;

		private byte _setValue;
		private bool _activation;

		public DPTFlaggedScaling()
		{
		}

		public DPTFlaggedScaling(SerializationInfo info, StreamingContext ctxt)
			: base(info, ctxt)
		{
		}

		protected override void OnCreate()
		{
			base.OnCreate();
			ValueType = DPTFlaggedScalingType.FlaggedScaling;
		}

		[NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
		public DPTFlaggedScalingType ValueType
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

		[NodeValue(DisplayName = "Set Value", Description = "This field shall contain the Setvalue for the Channel.")]
		public byte SetValueFlaggedScaling
		{
			get
			{
				return _setValue;
			}
			set
			{
				_setValue = value;
				OnPropertyChanged("SetValueFlaggedScaling");
			}
		}

		[NodeValue(DisplayName = "Channel Activation", Description = "This field shall indicate whether the Channel for which this DPT encodes is active or not.")]
		public bool ChannelActivation
		{
			get
			{
				return _activation;
			}
			set
			{
				_activation = value;
				OnPropertyChanged("ChannelActivation");
			}
		}

		/// <summary>
		/// Needs at least two bytes, and the other bits of byte 1 are dropped. For example, 0x80
		/// 0x01 gives set value 128 with the channel active.
		/// </summary>
		public override void DataChanged(object newValue)
		{
			byte[] data = (byte[])newValue;
			byte setVal = data[0];
			bool channel = (data[1] & 0x01) > 0;
			SetValueFlaggedScaling = setVal;
			ChannelActivation = channel;
		}

		public override object GetReceivedValue(byte[] data)
		{
			return data;
		}

		public override byte[] GetSendData(object value)
		{
			// Byte 1 starts at zero, so adding 0x01 sets only the activation bit.
			byte[] data = new byte[2];
			data[0] = SetValueFlaggedScaling;
			if (ChannelActivation)
			{
				data[1] += 0x01;
			}
			return data;
		}

		/// <summary>
		/// Undefined numbers leave ValueType unchanged.
		/// </summary>
		public override void SetValueType(int typeNumber)
		{
			if (Enum.IsDefined(typeof(DPTFlaggedScalingType), typeNumber))
			{
				ValueType = (DPTFlaggedScalingType)typeNumber;
			}
		}
	}
}
