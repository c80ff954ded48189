/*
 * Models a binary switch: it sends Set frames when Value is assigned, issues Get and Poll
 * requests, and turns Report frames into the boolean Value. GetStatus controls how Basic frames
 * for the node affect the switch. They can be ignored, decoded directly as a report, or used to
 * trigger a fresh Get.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.Zwave.Common;

namespace RenriLia.Zwave.Commands.Application;

[Serializable]
[NodeInfo(DisplayName = "Binary Switch", Icon = "DigitalInput.svg", Info = "Binary Switch Command Class.", PreventDelete = true)]
public class Switch : CommandClassValueSet
{
	private enum SwitchBinaryCmd
	{
		Set = 1,
		Get,
		Report
	}

	private bool mValue;

	/// <summary>
	/// Older boolean setting; OnInit turns a true value into GetStatus = RequestAfterBasicChange
	/// and clears it.
	/// </summary>
	private bool mStatusFromBasic;

	private GetStatusEnum mGetStatus;

	public override byte CommandClassId => (byte)CommandClasses.SWITCH_BINARY;

	[NodeSetting(DisplayName = "Status From Basic", Category = "Status", Hidden = true)]
	public bool StatusFromBasic
	{
		get
		{
			return mStatusFromBasic;
		}
		set
		{
			mStatusFromBasic = value;
			OnPropertyChanged("StatusFromBasic");
		}
	}

	[NodeSetting(DisplayName = "Get Status", Category = "Status")]
	public GetStatusEnum GetStatus
	{
		get
		{
			return mGetStatus;
		}
		set
		{
			mGetStatus = value;
			OnPropertyChanged("GetStatus");
		}
	}

	[NodeValue(DisplayName = "Value", Description = "", Template = "Device")]
	public bool Value
	{
		get
		{
			return mValue;
		}
		// With setter actions disabled, the value is only stored and announced. With them enabled,
		// assignment sends a Set command instead of changing mValue directly.
		set
		{
			if (!PropertiesSetterActionEnabled)
			{
				mValue = value;
				OnPropertyChanged("Value");
			}
			else
			{
				SetValue(value);
			}
		}
	}

	public Switch()
	{
	}

	public Switch(SerializationInfo info, StreamingContext ctxt)
		: base(info, ctxt)
	{
	}

	/// <summary>
	/// Restores the saved value, then carries the older StatusFromBasic flag over to GetStatus.
	/// </summary>
	protected override void OnInit()
	{
		base.OnInit();
		mValue = base.Host.GetSavedValue("Value", Value);
		if (StatusFromBasic)
		{
			StatusFromBasic = false;
			GetStatus = GetStatusEnum.RequestAfterBasicChange;
		}
	}

	public override void RequestValue()
	{
		GetCommand(SwitchBinaryCmd.Get, SwitchBinaryCmd.Report, OnReport);
	}

	public override void PollValue()
	{
		PollCommand(SwitchBinaryCmd.Get, SwitchBinaryCmd.Report, OnReport);
	}

	public override void OnStatusReceived(byte[] data)
	{
		if (data.Length > 0 && data[0] == (byte)SwitchBinaryCmd.Report)
		{
			OnReport(data);
		}
	}

	/// <summary>
	/// data[1] is the state byte, where any nonzero value means on. Frames shorter than 2 bytes are
	/// ignored.
	/// </summary>
	private bool OnReport(byte[] data)
	{
		if (data.Length < 2)
		{
			return true;
		}
		bool value = data[1] != 0;
		UpdateValue(value);
		SetConfigured();
		return true;
	}

	private void SetValue(bool value)
	{
		// Encodes true as 1 and false as 0 and hands the boolean value to the base SetValue as
		// well.
		SetValue(SwitchBinaryCmd.Set, new byte[1] { (byte)(value ? 1 : 0) }, value);
	}

	/// <summary>
	/// Raises the change only when the state actually differs, and ignores values that are not
	/// booleans.
	/// </summary>
	protected override void UpdateValue(object value)
	{
		if (value is bool)
		{
			bool state = (bool)value;
			if (mValue != state)
			{
				mValue = state;
				base.Host.ForcePropertyChange("Value");
			}
		}
	}

	/// <summary>
	/// With FromBasic on a multi-instance node, the Basic frame counts only when its instance
	/// matches this one's.
	/// </summary>
	public override void BasicStatusReceived(byte instance, byte[] data)
	{
		if (GetStatus == GetStatusEnum.None)
		{
			return;
		}
		if (GetStatus == GetStatusEnum.FromBasic)
		{
			if (Node.IsMultiInstance())
			{
				if ((int)base.Instance == (int)instance)
				{
					OnReport(data);
				}
			}
			else
			{
				OnReport(data);
			}
		}
		else
		{
			if (GetStatus != GetStatusEnum.RequestAfterBasicChange)
			{
				return;
			}
			// With RequestAfterBasicChange, a multi-instance node gets a fresh Get, while a
			// single-instance node decodes the Basic frame directly.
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
