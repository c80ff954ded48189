/*
 * Exposes two node functions that send Sound Switch frames: one sets the volume and default tone,
 * and the other plays a tone number. No Get is issued, and OnStatusReceived ignores every incoming
 * frame, so no state is read back.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using RenriLia.Zwave.Common;

namespace RenriLia.Zwave.Commands.Application;

[Serializable]
[NodeInfo(DisplayName = "Sound Switch", Icon = "DeviceSpeaker.svg", Info = "Sound Switch Command Class.", PreventDelete = true)]
public class SoundSwitch : CommandClassValue
{
	private enum SwitchMultilevelCmd
	{
		TonesNumberGet = 1,
		TonesNumberReport,
		ToneInfoGet,
		ToneInfoReport,
		ConfigurationSet,
		ConfigurationGet,
		ConfigurationReport,
		TonePlaySet,
		TonePlayGet,
		TonPlayReport = 16
	}

	public override byte CommandClassId => (byte)CommandClasses.SOUND_SWITCH;

	public SoundSwitch()
	{
	}

	public SoundSwitch(SerializationInfo info, StreamingContext ctxt)
		: base(info, ctxt)
	{
	}

	protected override void OnCreate()
	{
		base.OnCreate();
	}

	[NodeFunction]
	public void ConfigurationSet(byte volume, byte defaultTone)
	{
		// Sends two bytes, volume then default tone, as given.
		SetCommand(SwitchMultilevelCmd.ConfigurationSet, new byte[2] { volume, defaultTone });
	}

	[NodeFunction]
	public void TonePlay(byte tone)
	{
		// Sends a single tone byte.
		SetCommand(SwitchMultilevelCmd.TonePlaySet, new byte[1] { tone });
	}

	protected override void OnInit()
	{
		base.OnInit();
	}

	public override void OnStatusReceived(byte[] data)
	{
	}
}
