/*
 * Sends DALI emergency test commands as a one-byte code from 1 to 6 and mirrors a received code
 * into six read-only flags. Each NodeFunction sends its fixed code through OnDataSend, and
 * GetSendData wraps it into a one-byte frame. DataChanged sets the flag matching the received code
 * and clears the other five.
 */
using BOSCommon.Node.Attributes;
using RenriLia.EIB.Common;
using System;

namespace RenriLia.EIB.DPT;

[Serializable]
[NodeInfo(DisplayName = "020.611 Converter Test Control", Icon = "DeviceBinaryValue.svg", Info = "DPT for DALI emergency lighting.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
public sealed class DPTN8ConverterTestControl : EIBDataPoint
{
    private bool _startFunctionTest;
    private bool _startDurationTest;
    private bool _startPartialDurationTest;
    private bool _stopTest;
    private bool _resetFunctionTestDoneFlag;
    private bool _resetDurationTestDone;
    public DPTN8ConverterTestControl()
    {
    }
    public DPTN8ConverterTestControl(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
    {
    }
    
    /// <summary>
    /// These setters only store and notify; they never send, so the flags reflect the last received
    /// code.
    /// </summary>
    [NodeValue(DisplayName = "Start Function Test (FT)", ReadOnly = true)]
	public bool StartFunctionTestValue
	{
		get
		{
			return _startFunctionTest;
		}
		set
		{
			_startFunctionTest = value;
			OnPropertyChanged("StartFunctionTestValue");
		}
	}

	[NodeValue(DisplayName = "Start Duration Test (DT)", ReadOnly = true)]
	public bool StartDurationTestValue
	{
		get
		{
			return _startDurationTest;
		}
		set
		{
			_startDurationTest = value;
			OnPropertyChanged("StartDurationTestValue");
		}
	}

	[NodeValue(DisplayName = "Start Partial Duration Test (PDT)", ReadOnly = true)]
	public bool StartPartialDurationTestValue
	{
		get
		{
			return _startPartialDurationTest;
		}
		set
		{
			_startPartialDurationTest = value;
			OnPropertyChanged("StartPartialDurationTestValue");
		}
	}

	[NodeValue(DisplayName = "Stop Test", ReadOnly = true)]
	public bool StopTestValue
	{
		get
		{
			return _stopTest;
		}
		set
		{
			_stopTest = value;
			OnPropertyChanged("StopTestValue");
		}
	}

	[NodeValue(DisplayName = "Reset Function Test Done Flag", ReadOnly = true)]
	public bool ResetFunctionTestDoneFlagValue
	{
		get
		{
			return _resetFunctionTestDoneFlag;
		}
		set
		{
			_resetFunctionTestDoneFlag = value;
			OnPropertyChanged("ResetFunctionTestDoneFlagValue");
		}
	}

	[NodeValue(DisplayName = "Reset Duration Test Done", ReadOnly = true)]
	public bool ResetDurationTestDoneValue
	{
		get
		{
			return _resetDurationTestDone;
		}
		set
		{
			_resetDurationTestDone = value;
			OnPropertyChanged("ResetDurationTestDoneValue");
		}
	}

	[NodeFunction(DisplayName = "Start Function Test (FT)")]
	public void StartFunctionTest()
	{
		// The value is boxed as a byte because GetSendData unboxes it with a byte cast; a boxed
		// int would throw InvalidCastException.
		OnDataSend((object)(byte)1);
	}

	[NodeFunction(DisplayName = "Start Duration Test (DT)")]
	public void StartDurationTest()
	{
		OnDataSend((object)(byte)2);
	}

	[NodeFunction(DisplayName = "Start Partial Duration Test (PDT)")]
	public void StartPartialDurationTest()
	{
		OnDataSend((object)(byte)3);
	}

	[NodeFunction(DisplayName = "Stop Test")]
	public void StopTest()
	{
		OnDataSend((object)(byte)4);
	}

	[NodeFunction(DisplayName = "Reset Function Test Done Flag")]
	public void ResetFunctionTestDoneFlag()
	{
		OnDataSend((object)(byte)5);
	}

	[NodeFunction(DisplayName = "Reset Duration Test Done")]
	public void ResetDurationTestDone()
	{
		OnDataSend((object)(byte)6);
	}

	public override object GetReceivedValue(byte[] data)
	{
		return data;
	}

	public override void DataChanged(object newValue)
	{
		// GetReceivedValue passes the raw array through, so newValue is the whole telegram; only
		// its first byte is used and an empty array throws.
		byte[] data = (byte[])newValue;
		// At most one flag ends up true; a code of 0 or above 6 clears all six, and code 3 sets
		// only StartPartialDurationTestValue.
		StartFunctionTestValue = data[0] == 1;
		StartDurationTestValue = data[0] == 2;
		StartPartialDurationTestValue = data[0] == 3;
		StopTestValue = data[0] == 4;
		ResetFunctionTestDoneFlagValue = data[0] == 5;
		ResetDurationTestDoneValue = data[0] == 6;
		// The base call runs after the flags are set, so they are already current when it runs.
		base.DataChanged(newValue);
	}

	public override byte[] GetSendData(object value)
	{
		// Expects a boxed byte, as the NodeFunction methods supply.
		return new byte[1] { (byte)value };
	}

	public override void SetValueType(int typeNumber)
	{
	}
}
