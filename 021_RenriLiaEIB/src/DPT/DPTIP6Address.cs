/*
 * Represents an IPv6 address data point whose ValueObject holds the address as text. Received
 * bytes pass through GetReceivedValue unchanged, and DataChanged turns the first 16 into address
 * text. Setting IPv6Address sends the string, which GetSendData parses into 16 network-order
 * bytes.
 */
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;

namespace RenriLia.EIB.DPT
{
	[Serializable]
	[NodeInfo(DisplayName = "285.001 IPv6 Address", Icon = "DeviceString.svg", Info = "Object for exchanging data with values of type DPTIP6Address.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
	public sealed class DPTIP6Address : EIBDataPoint
	{
		public DPTIP6Address()
		{
			ValueObject = "";
		}

		public DPTIP6Address(SerializationInfo info, StreamingContext ctxt)
			: base(info, ctxt)
		{
		}

		protected override void OnCreate()
		{
			base.OnCreate();
			ValueObject = "";
		}

		[NodeValue(DisplayName = "IPv6 Address", Description = "IPv6 address encoded in network byte order.")]
		public string IPv6Address
		{
			get
			{
				// Also reads a raw byte array, using only its first 16 bytes; anything else shows
				// as an empty string.
				return ValueObject switch
				{
					string value => value,
					byte[] data when data.Length >= 16 => new IPAddress(data.Take(16).ToArray()).ToString(),
					_ => "",
				};
			}
			set
			{
				if (!PropertiesSetterActionEnabled)
				{
					ValueObject = value;
					return;
				}
				OnDataSend(value, false);
			}
		}

		public override object GetReceivedValue(byte[] data)
		{
			return data;
		}

		public override void DataChanged(object newValue)
		{
			if (newValue is string address)
			{
				ValueObject = address;
				Host.ForcePropertyChange("IPv6Address");
				return;
			}
			// Inputs shorter than 16 bytes are ignored and the current value stays; extra bytes
			// beyond 16 are dropped.
			if (newValue is not byte[] bytes || bytes.Length < 16)
			{
				return;
			}
			byte[] value = new byte[16];
			Array.Copy(bytes, 0, value, 0, 16);
			ValueObject = new IPAddress(value).ToString();
			Host.ForcePropertyChange("IPv6Address");
		}

		public override byte[] GetSendData(object value)
		{
			// A byte array of 16 or more bytes goes through IPAddress, so only its first 16 bytes
			// are sent.
			if (value is byte[] bytes && bytes.Length >= 16)
			{
				return new IPAddress(bytes.Take(16).ToArray()).GetAddressBytes();
			}
			// Non-string values, text that does not parse and IPv4 text all end here with an
			// ArgumentException.
			if (!IPAddress.TryParse(value as string ?? "", out IPAddress ip) || ip.AddressFamily != AddressFamily.InterNetworkV6)
			{
				throw new ArgumentException("Value must be a valid IPv6 address string.", nameof(value));
			}
			return ip.GetAddressBytes();
		}

		public override void SetValueType(int typeNumber)
		{
		}
	}
}
