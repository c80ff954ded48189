/*
 * A configurable node task that delivers one message, as an alert, event, email, SMS or push
 * notification, either to all users or to each listed person. Sending happens when a configured
 * trigger fires or when Send is called. OnCreate sets defaults, and OnInit restores saved Enabled
 * and acknowledgment values and builds the optional blocking timer. OnStartAsync hooks the
 * triggers, and OnStopAsync unhooks them and tears the timer down. While blocking is active, a
 * successful Send starts a one-shot timer and suppresses further sends until it elapses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BOSCommon;
using BOSCommon.Client.Actions;
using BOSCommon.Data;
using BOSCommon.Log.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Obsolete;
using BOSCommon.References;
using BOSCommon.ValueTypes;
using DorroFen;
using DorroFen.Helpers;
using RenriLia.Tasks.Common;
using Timer = System.Timers.Timer;

namespace RenriLia.Tasks.Messaging;

[NodeInfo(DisplayName = "Message", Description = "OutgoingMessage can be used for alerting the user about system events. " + "Preset text message or message built in a task can be sent to the list of SMS and email addresses.", Icon = "OutgoingMessage.svg", Catergory = "Tasks", Info = "OutgoingMessage is used for sending SMS and Email messages.", Parents = "DorroFen.Messaging, DorroFen; DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen")]
[Serializable]
public class OutgoingMessage : NodeBase, IConvertSettings
{
	/// <summary>
	/// One-shot timer, created in OnInit only when BlockSending is on and the interval is positive.
	/// Send starts it, and its Elapsed handler lifts the block.
	/// </summary>
	private System.Timers.Timer mBlockingEmailTimer;

	/// <summary>
	/// Set by Send when the timer is started and cleared when it elapses or the node stops; Send
	/// returns early while it is true.
	/// </summary>
	private bool mEmailBlocked;

	private OutgoingMessageType mMessageType;

	private Addresses mAddressBook;

	private bool mWriteToLog;

	private CMString mSubject;

	private CMString mText;

	private bool mBlockSending;

	private int mBlockIntervalMinutes;

	private bool mAcknowledgmentRequired;

	private ImageReference mImage;

	private PlaySound mSound;

	private CMString mTTSText;

	private int mTTSDelay;

	private Triggers mTriggers;

	private bool mEnabled;

	[NodeSetting(DisplayName = "Message Type", Description = "Type of outgoing message.")]
	public OutgoingMessageType MessageType
	{
		get
		{
			return mMessageType;
		}
		set
		{
			mMessageType = value;
			// IsAlertOrEvent is derived from MessageType, so it is announced too, letting the
			// Image, Sound and TTS settings that filter on it refresh.
			OnPropertyChanged("IsAlertOrEvent");
			OnPropertyChanged("MessageType");
		}
	}

	[NodeSetting(DisplayName = "Recipients", Description = "Message recipients.", Editor = "General.Config.Messages.RecipientsTypeEditor")]
	public Addresses AddressBook
	{
		get
		{
			return mAddressBook;
		}
		set
		{
			mAddressBook = value;
			OnPropertyChanged("AddressBook");
		}
	}

	[NodeSetting(DisplayName = "Write To Log", Description = "Write message to server log.")]
	public bool WriteToLog
	{
		get
		{
			return mWriteToLog;
		}
		set
		{
			mWriteToLog = value;
			OnPropertyChanged("WriteToLog");
		}
	}

	[NodeSetting(DisplayName = "Subject", Description = "Subject of alert message.")]
	public CMString Subject
	{
		get
		{
			return mSubject;
		}
		set
		{
			mSubject = value;
			OnPropertyChanged("Subject");
		}
	}

	[NodeSetting(DisplayName = "Text", Description = "Default outgoing message text.", ConfigControl = "Tasks.Config.TaskCommandEditors.CMStringTypeEditorPanel")]
	public CMString Text
	{
		get
		{
			return mText;
		}
		set
		{
			mText = value;
			OnPropertyChanged("Text");
		}
	}

	[NodeSetting(DisplayName = "Block Sending", Category = "\tBlocking", Description = "Block consecutive sending of this message for interval specified in minutes.")]
	public bool BlockSending
	{
		get
		{
			return mBlockSending;
		}
		set
		{
			mBlockSending = value;
			OnPropertyChanged("BlockSending");
		}
	}

	[NodeSetting(DisplayName = "Block Interval Minutes", Description = "Time interval in minutes for blocking of consecutive message sending.", Category = "\tBlocking")]
	public int BlockIntervalMinutes
	{
		get
		{
			return mBlockIntervalMinutes;
		}
		set
		{
			mBlockIntervalMinutes = value;
			OnPropertyChanged("BlockIntervalMinutes");
		}
	}

	[NodeSetting(DisplayName = "Acknowledgment Required", Description = "Require user to acknowledge alert before the alert stops popping up on screen.", FilterPropertyName = "MessageType", FilterPropertyValue = OutgoingMessageType.Alert)]
	public bool AcknowledgmentRequired
	{
		get
		{
			return mAcknowledgmentRequired;
		}
		set
		{
			mAcknowledgmentRequired = value;
			OnPropertyChanged("AcknowledgmentRequired");
		}
	}

	[NodeSetting(Hidden = true)]
	public bool IsAlertOrEvent
	{
		get
		{
			// True for Alert, Event and CriticalAlert; false for Email, SMS, Push and
			// CriticalPush.
			if (MessageType != OutgoingMessageType.Alert && MessageType != OutgoingMessageType.Event)
			{
				return MessageType == OutgoingMessageType.CriticalAlert;
			}
			return true;
		}
	}

	[NodeSetting(DisplayName = "Image", FilterPropertyName = "IsAlertOrEvent", FilterPropertyValue = true, Category = "Media", Description = "Alert icon.")]
	public ImageReference Image
	{
		get
		{
			return mImage;
		}
		set
		{
			mImage = value;
			OnPropertyChanged("Image");
		}
	}

	[NodeSetting(DisplayName = "Sound", FilterPropertyName = "IsAlertOrEvent", FilterPropertyValue = true, Category = "Media", Description = "Sound file to play with alert.")]
	public PlaySound Sound
	{
		get
		{
			return mSound;
		}
		set
		{
			mSound = value;
			OnPropertyChanged("Sound");
		}
	}

	[NodeSetting(DisplayName = "TTS Text", FilterPropertyName = "IsAlertOrEvent", FilterPropertyValue = true, Category = "Media", Description = "Text to speech text.")]
	public CMString TTSText
	{
		get
		{
			return mTTSText;
		}
		set
		{
			mTTSText = value;
			OnPropertyChanged("TTSText");
		}
	}

	[NodeSetting(DisplayName = "TTS Delay", FilterPropertyName = "IsAlertOrEvent", FilterPropertyValue = true, Category = "Media", Description = "Delay for TTS playback.")]
	public int TTSDelay
	{
		get
		{
			return mTTSDelay;
		}
		set
		{
			mTTSDelay = value;
			OnPropertyChanged("TTSDelay");
		}
	}

	[NodeSetting(DisplayName = "Triggers", ConfigControl = "Tasks.Config.TaskTriggersEditors.TriggerListEditor", Description = "List of input triggers.")]
	public Triggers Triggers
	{
		get
		{
			return mTriggers;
		}
		set
		{
			mTriggers = value;
			OnPropertyChanged("Triggers");
		}
	}

	[NodeValue(DisplayName = "Enabled", Template = "Enabled", Description = "Enables/disables operation of task.")]
	public bool Enabled
	{
		get
		{
			return mEnabled;
		}
		set
		{
			mEnabled = value;
			OnPropertyChanged("Enabled");
		}
	}

	public OutgoingMessage()
	{
	}

	public OutgoingMessage(SerializationInfo info, StreamingContext ctxt)
		: base(info, ctxt)
	{
	}

	protected override void OnCreate()
	{
		base.OnCreate();
		// BlockSending and AcknowledgmentRequired are left false, so a new message sends without
		// blocking or acknowledgment.
		AddressBook = new Addresses();
		BlockIntervalMinutes = 1;
		TTSDelay = 3;
		Enabled = true;
		WriteToLog = true;
		Subject = new CMString();
		Text = new CMString();
		Image = new ImageReference();
		Sound = new PlaySound();
		TTSText = new CMString();
		Triggers = new Triggers();
	}

	protected override void OnInit()
	{
		base.OnInit();
		// Values saved by the host override the configured ones. The casts assume the stored
		// values are booleans.
		Enabled = (bool)base.Host.GetSavedValue("Enabled", Enabled);
		AcknowledgmentRequired = (bool)base.Host.GetSavedValue("AcknowledgmentRequired", AcknowledgmentRequired);
		if (BlockSending && BlockIntervalMinutes > 0)
		{
			// Minutes are converted to milliseconds: 5 minutes gives 5 * 60 * 1000 = 300000 ms.
			// With AutoReset false, the timer fires once per Start.
			mBlockingEmailTimer = new System.Timers.Timer((double)(BlockIntervalMinutes * 60 * 1000))
			{
				AutoReset = false
			};
			mBlockingEmailTimer.Elapsed += mBlockingEmailTimer_Elapsed;
		}
		else if (!BlockSending)
		{
			// With blocking off, this just clears mEmailBlocked, because no timer exists. If
			// BlockSending is on but the interval is 0 or less, neither branch runs and no timer
			// is made.
			BlockingEmailTimerElapsed();
		}
	}

	protected override async Task OnStartAsync()
	{
		await base.OnStartAsync();
		// Triggers drive sending only between start and stop.
		Triggers.Triggered += OnTriggerTriggered;
	}

	protected override async Task OnStopAsync()
	{
		await base.OnStopAsync();
		Triggers.Triggered -= OnTriggerTriggered;
		if (mBlockingEmailTimer != null)
		{
			mBlockingEmailTimer.Elapsed -= mBlockingEmailTimer_Elapsed;
			mBlockingEmailTimer.Stop();
			mBlockingEmailTimer.Dispose();
			mBlockingEmailTimer = null;
			// Clearing the flag keeps a restarted node from starting out blocked.
			mEmailBlocked = false;
		}
	}

	private void OnTriggerTriggered()
	{
		if (Enabled)
		{
			Send();
		}
	}

	[NodeFunction(DisplayName = "Send", Description = "Sends email message to recipients.")]
	public void Send()
	{
		// Manual calls are gated the same way as trigger-driven ones.
		if (!Enabled || mEmailBlocked)
		{
			return;
		}
		bool acknowledge = AcknowledgmentRequired;
		if (MessageType == OutgoingMessageType.CriticalAlert)
		{
			// A CriticalAlert always requests acknowledgment, whatever AcknowledgmentRequired
			// says.
			acknowledge = true;
		}
		// Alert and CriticalAlert use this single id for every recipient in the loop. Event
		// instead makes a new id for each call.
		Guid guid = Guid.NewGuid();
		// The "[Everyone]" address book sends once through the users host, not per person.
		if (AddressBook.ToString() == "[Everyone]")
		{
			if (MessageType == OutgoingMessageType.Alert)
			{
				((DorroFen.Users)base.Host.UsersHost.NodeObject).SendEventMessage(EventType.Normal, Subject, Image, Text, Sound, TTSText, TTSDelay, guid, acknowledge);
			}
			else if (MessageType == OutgoingMessageType.CriticalAlert)
			{
				((DorroFen.Users)base.Host.UsersHost.NodeObject).SendEventMessage(EventType.AlarmSecurity, Subject, Image, Text, Sound, TTSText, TTSDelay, guid, acknowledge);
			}
			// Only one of these branches runs, because MessageType holds a single value.
			if (MessageType == OutgoingMessageType.Event)
			{
				((DorroFen.Users)base.Host.UsersHost.NodeObject).SendEventMessage(EventType.Information, Subject, Image, Text, Sound, TTSText, TTSDelay, Guid.NewGuid(), acknowledgmentRequired: false);
			}
			if (MessageType == OutgoingMessageType.Email)
			{
				((DorroFen.Users)base.Host.UsersHost.NodeObject).SendEmail(Subject, Text);
			}
			if (MessageType == OutgoingMessageType.SMS)
			{
				((DorroFen.Users)base.Host.UsersHost.NodeObject).SendSMS(Text);
			}
			if (MessageType == OutgoingMessageType.Push)
			{
				((DorroFen.Users)base.Host.UsersHost.NodeObject).SendPush(Text);
			}
			if (MessageType == OutgoingMessageType.CriticalPush)
			{
				((DorroFen.Users)base.Host.UsersHost.NodeObject).SendCriticalPush(Text);
			}
		}
		else
		{
			foreach (Person person in AddressBook.Persons)
			{
				if (MessageType == OutgoingMessageType.Alert)
				{
					((DorroFen.User)person.ReferencedHost.NodeObject).SendEventMessage(EventType.Normal, Subject, Image, Text, Sound, TTSText, TTSDelay, guid, acknowledge);
				}
				else if (MessageType == OutgoingMessageType.CriticalAlert)
				{
					((DorroFen.User)person.ReferencedHost.NodeObject).SendEventMessage(EventType.AlarmSecurity, Subject, Image, Text, Sound, TTSText, TTSDelay, guid, acknowledge);
				}
				if (MessageType == OutgoingMessageType.Event)
				{
					((DorroFen.User)person.ReferencedHost.NodeObject).SendEventMessage(EventType.Information, Subject, Image, Text, Sound, TTSText, TTSDelay, Guid.NewGuid(), acknowledgmentRequired: false);
				}
				if (MessageType == OutgoingMessageType.Email)
				{
					((DorroFen.User)person.ReferencedHost.NodeObject).SendEmail(Subject, Text);
				}
				if (MessageType == OutgoingMessageType.SMS)
				{
					((DorroFen.User)person.ReferencedHost.NodeObject).SendSMS(Text);
				}
				if (MessageType == OutgoingMessageType.Push)
				{
					((DorroFen.User)person.ReferencedHost.NodeObject).SendPush(Text);
				}
				if (MessageType == OutgoingMessageType.CriticalPush)
				{
					((DorroFen.User)person.ReferencedHost.NodeObject).SendCriticalPush(Text);
				}
			}
		}
		// The block starts after any send attempt, even when the address book had no persons.
		if (mBlockingEmailTimer != null)
		{
			mBlockingEmailTimer.Start();
			mEmailBlocked = true;
		}
		if (WriteToLog)
		{
			// The log entry holds only Text, translated with the invariant culture, whatever the
			// message type.
			base.Host.Message(BOSCommon.Log.Common.MessageType.Info, Text.GetTranslatedString(CultureInfo.InvariantCulture));
		}
	}

	/// <summary>
	/// System.Timers.Timer raises Elapsed on a thread-pool thread, so mEmailBlocked is cleared off
	/// the node's calling thread.
	/// </summary>
	private void mBlockingEmailTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
	{
		BlockingEmailTimerElapsed();
	}

	private void BlockingEmailTimerElapsed()
	{
		mBlockingEmailTimer?.Stop();
		mEmailBlocked = false;
	}

	/// <summary>
	/// Upgrades stored settings in which Text was a plain string by wrapping it in a CMString.
	/// Other items pass through unchanged, and the same list is returned.
	/// </summary>
	public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
	{
		foreach (NodeSettingData item in input)
		{
			if (item.Name == "Text" && item.Value is string)
			{
				item.Value = new CMString((string)item.Value);
			}
		}
		return input;
	}
}
