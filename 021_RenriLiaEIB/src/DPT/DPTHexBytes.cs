/*
 * Shows raw bytes as a hexadecimal string. Received bytes become two uppercase digits each, and
 * strings set on Value are parsed back into bytes before sending. Strings that do not parse clear
 * the value instead of being sent.
 */
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;
using System;
using System.Runtime.Serialization;
using System.Text;

namespace RenriLia.EIB.DPT
{
	[Serializable]
	[NodeInfo(DisplayName = "000.000 Hex Bytes", Icon = "DeviceString.svg", Info = "Object for exchanging bytes displayed as hex.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
	public sealed class DPTHexBytes : EIBDataPoint
	{
		public DPTHexBytes()
		{
			ValueObject = "";
		}

		public DPTHexBytes(SerializationInfo info, StreamingContext ctxt)
			: base(info, ctxt)
		{
		}

		protected override void OnCreate()
		{
			base.OnCreate();
			ValueObject = "";
		}

		[NodeValue(DisplayName = "Value", Description = "Current object's value.")]
		public string Value
		{
			get
			{
				return (string)ValueObject;
			}
			set
			{
				if (!PropertiesSetterActionEnabled)
				{
					ValueObject = value;
					return;
				}
				// Empty, odd-length, null or non-hex input all parse to an empty array here. Such
				// input is cleared with a forced change instead of being sent.
				if (StringToByteArray(value).Length == 0)
				{
					ValueObject = "";
					Host.ForcePropertyChange("Value");
					return;
				}
				OnDataSend(value, false);
			}
		}

		public override object GetReceivedValue(byte[] data)
		{
			return ConvertBytesToHexString(data);
		}

		public override byte[] GetSendData(object value)
		{
			return StringToByteArray((string)value);
		}

		private string ConvertBytesToHexString(byte[] bytes)
		{
			StringBuilder sb = new();
			foreach (byte b in bytes)
			{
				// "X2" pads each byte to two uppercase digits, so 0x0A becomes "0A" and "0aff"
				// comes back as "0AFF".
				_ = sb.Append(b.ToString("X2"));
			}
			return sb.ToString();
		}

		/// <summary>
		/// Reads two characters per byte, so "0AFF" gives 0x0A and 0xFF. With an odd length the
		/// last Substring throws, and any exception returns an empty array.
		/// </summary>
		private byte[] StringToByteArray(string hex)
		{
			try
			{
				int length = hex.Length;
				byte[] data = new byte[length / 2];
				for (int i = 0; i < length; i += 2)
				{
					data[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
				}
				return data;
			}
			catch
			{
				return [];
			}
		}

		public override void SetValueType(int typeNumber)
		{
		}
	}
}
