/*
 * Packs a deactivation flag, a priority level and a mode into one byte: bit 7 is D, bits 6 to 4
 * are P and bits 3 to 0 are M. DataChanged unpacks a received byte into the three properties, and
 * GetSendData packs them back from their current values.
 */
using System;
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;

namespace RenriLia.EIB.DPT;

[Serializable]
[NodeInfo(DisplayName = "236.000 Prioritised Mode Control", Icon = "DeviceMode.svg", Info = "Object for exchanging data with values of type DPTPrioritisedModeControlType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
public sealed class DPTPrioritisedModeControl : EIBDataPoint
{
	private DPTPrioritisedModeControlType _valueType;

    private bool _deactivation;

    private byte _priority;

    private byte _mode;

    public DPTPrioritisedModeControl()
    {
    }

	public DPTPrioritisedModeControl(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
		: base(info, ctxt)
	{
	}

	protected override void OnCreate()
	{
		base.OnCreate();
		ValueType = DPTPrioritisedModeControlType.PrioritisedModeControl;
	}

	[NodeSetting(DisplayName = "Value Type", Category = "\tValue", Description = "Sub type of the data point.")]
	public DPTPrioritisedModeControlType ValueType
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

    /// <summary>
    /// The D, P and M setters only store and notify; nothing is sent from them.
    /// </summary>
    [NodeValue(DisplayName = "D", Description = "Deactivation of priority.")]
	public bool D
	{
		get
		{
			return _deactivation;
		}
		set
		{
			_deactivation = value;
			OnPropertyChanged("D");
		}
	}

	[NodeValue(DisplayName = "P", Description = "Priority level.")]
	public byte P
	{
		get
		{
			return _priority;
		}
		set
		{
			_priority = value;
			OnPropertyChanged("P");
		}
	}

	[NodeValue(DisplayName = "M", Description = "Mode level.")]
	public byte M
	{
		get
		{
			return _mode;
		}
		set
		{
			_mode = value;
			OnPropertyChanged("M");
		}
	}

	public override void DataChanged(object newValue)
	{
		byte[] data = (byte[])newValue;
		// For 0xA5 (1010 0101) this gives D true, P 2 and M 5.
		bool deactivation = ((data[0] & 0x80) > 0);
		byte priority = (byte)(data[0] & 0x70);
		priority = (byte)(priority >> 4);
		byte mode = (byte)(data[0] & 0xF);
		D = deactivation;
		P = priority;
		M = mode;
	}

	public override object GetReceivedValue(byte[] data)
	{
		return data;
	}

	public override byte[] GetSendData(object value)
	{
		// The value argument is not read; the byte is built from the properties. P above 7 and M
		// above 15 are clamped through their setters, so the stored values change and notices are
		// raised.
		byte[] sendData = new byte[1];
		if (P > 7)
		{
			P = 7;
		}
		sendData[0] = (byte)(P << 4);
		if (M > 15)
		{
			M = 15;
		}
		sendData[0] += M;
		// D set with P 2 and M 5 gives 32 + 5 + 128 = 165, i.e. 0xA5, matching the decode example.
		if (D)
		{
			sendData[0] += 128;
		}
		return sendData;
	}

	public override void SetValueType(int typeNumber)
	{
		if (Enum.IsDefined(typeof(DPTPrioritisedModeControlType), typeNumber))
		{
			ValueType = (DPTPrioritisedModeControlType)typeNumber;
		}
	}
}
