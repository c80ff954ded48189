/*
 * Holds a two-bit value, 0 to 3, carried as a single byte; ValueType only records the subtype and
 * does not change the encoding here.
 */
using System;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;

namespace RenriLia.EIB.DPT;

[Serializable]
[NodeInfo(DisplayName = "023.000 N2", Icon = "DeviceInteger.svg", Info = "Object for exchanging data with values of type DPTN2ValueType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
public sealed class DPTN2Value : EIBDataPoint
{
	private DPTN2ValueType _valueType;

	public DPTN2Value()
	{
		base.ValueObject = 0;
	}

	public DPTN2Value(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
		: base(info, ctxt)
	{
	}

	protected override void OnCreate()
	{
		base.OnCreate();
		base.ValueObject = 0;
		ValueType = DPTN2ValueType.OnOffAction;
	}

	[NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
	public DPTN2ValueType ValueType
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

	[NodeValue(DisplayName = "Value", Description = "Current object's value.")]
	public int Value
	{
		get
		{
			return (int)base.ValueObject;
		}
		set
		{
			// Out-of-range input is clamped, e.g. 7 becomes 3 and -2 becomes 0, so GetSendData
			// never gets a number it cannot convert to a byte.
			if (value > 3)
			{
				value = 3;
			}
			if (value < 0)
			{
				value = 0;
			}
			// With setter actions disabled the value is only stored; otherwise it is sent and
			// ValueObject is not changed here.
			if (!base.PropertiesSetterActionEnabled)
			{
				base.ValueObject = value;
			}
			else
			{
				OnDataSend((object)value, false);
			}
		}
	}

	public override object GetReceivedValue(byte[] data)
	{
		// Only the first byte is read; an empty array throws.
		return (int)Convert.ChangeType(data[0], typeof(int));
	}

	public override byte[] GetSendData(object value)
	{
		return new byte[1] { Convert.ToByte(value) };
	}

	public override void SetValueType(int typeNumber)
	{
		// Numbers that are not defined in DPTN2ValueType are ignored and the current subtype
		// stays.
		if (Enum.IsDefined(typeof(DPTN2ValueType), typeNumber))
		{
			ValueType = (DPTN2ValueType)typeNumber;
		}
	}
}
