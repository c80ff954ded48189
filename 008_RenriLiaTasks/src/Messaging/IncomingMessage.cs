/*
 * Listens for SMS messages arriving at the messaging hardware node and pulses MessageReceived when
 * an allowed sender's text equals Text, ignoring case. OnInit resolves the messaging node from the
 * host. OnStartAsync and OnStopAsync then attach and detach the handler, so init must come before
 * start. The handler checks the sender against the address book, where an empty book admits
 * anyone, and remembers the sender's number. SendSMSReply and SendReply answer that remembered
 * number and then clear it. Each accepted message can therefore be answered at most once.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.ValueTypes;
using DorroFen;
using DorroFen.Helpers;
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace RenriLia.Tasks.Messaging
{
	[NodeInfo(DisplayName = "Incoming SMS Message", Icon = "IncomingMessage.svg",
		Info = "IncomingMessage is used for receiving SMS messages.",
		Description =
			"IncommingMessage object enables triggering of different tasks with SMS messages. Only messages send by a persnon from SMSFrom list are processed. Other incoming messages are logged in the RenriLia's log. MessageReceived value can be used as a trigger in ProgramTask. ReplyText value and SendSMSReply function can be used to send a confirmation to the SMS sender.",
		Parents = "DorroFen.Messaging, DorroFen; DorroFen.DeviceTasks, DorroFen", Catergory = "Tasks")]
	[Serializable]
	public class IncomingMessage : NodeBase
	{
		/// <summary>
		/// Resolved in OnInit; both the event subscription and the replies go through it.
		/// </summary>
		private DorroFen.Messaging mHardwareInterface;
		private string mReplyText = string.Empty;
		/// <summary>
		/// Null until the first accepted message; reset to empty after every reply attempt, whether
		/// or not a reply was sent.
		/// </summary>
		private string mLastReceivedMessageSenderNumber = null;

		public IncomingMessage()
		{
		}

		public IncomingMessage(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		private Addresses _addressBook;

		/// <summary>
		/// Dispaly addresses
		/// </summary>
		[NodeSetting(DisplayName = "From", Description = "Message senders.", Editor = "General.Config.Messages.RecipientsTypeEditor")]
		public Addresses AddressBook
		{
			get => _addressBook;
			set
			{
				_addressBook = value;
				OnPropertyChanged(nameof(AddressBook));
			}
		}

		private string _text;

		/// <summary>
		/// Test to compare to message received
		/// </summary>
		[NodeSetting(DisplayName = "Message", Description = "Text which is compared to incoming message text. If strings are equal message received notification is triggered. Comparison of strings is not case sensitive.")]
		public string Text
		{
			get => _text;
			set
			{
				_text = value;
				OnPropertyChanged(nameof(Text));
			}
		}

		/// <summary>
		/// The message handler never writes this field; it pulses the value through NodeValues, so
		/// only direct use of the setter changes it.
		/// </summary>
		private bool _messageReceived;

		/// <summary>
		/// Is set to true when sms message is received
		/// </summary>
		[NodeValue(DisplayName = "Message Received",
			Description =
				"Correct message received notification. MessageReceived toggles to true and back to false when message is received. It is used as a trigger in a program task.",
			ReadOnly = true)]
		public bool MessageReceived
		{
			get => _messageReceived;
			set
			{
				_messageReceived = value;
				OnPropertyChanged(nameof(MessageReceived));
			}
		}

		#region Node Operation

		protected override void OnCreate()
		{
			base.OnCreate();
			// An empty list admits every sender until persons are added.
			AddressBook = new Addresses();
			Text = string.Empty;
		}

		// A node saved without From and Message (the former defaults) loads with an empty list, which lets
		// everyone in, and an empty text, which matches nothing.
		public override void OnConvert()
		{
			base.OnConvert();
			AddressBook ??= new Addresses();
			Text ??= string.Empty;
		}

		protected override void OnInit()
		{
			base.OnInit();
			// A direct cast, so a messages host whose node object is not a DorroFen.Messaging
			// throws InvalidCastException here.
			mHardwareInterface = (DorroFen.Messaging)Host.MessagesHost.NodeObject;
		}

		protected override async Task OnStartAsync()
		{
			await base.OnStartAsync();
			// The handler is live only while the node runs; OnStopAsync detaches the same
			// delegate.
			mHardwareInterface.IncomingMessageReceived += OnHardwareInterfaceIncomingMessageReceived; ;
		}

		protected override async Task OnStopAsync()
		{
			await base.OnStopAsync();
			mHardwareInterface.IncomingMessageReceived -= OnHardwareInterfaceIncomingMessageReceived; ;
		}

		/// <summary>
		/// Same as SendReply, except the text comes from ReplyText as it is when the function is
		/// called.
		/// </summary>
		[NodeFunction(Hidden = true)]
		public void SendSMSReply()
		{
			try
			{
				// Nothing is sent before any accepted message or after a previous reply has
				// already cleared the number.
				if (!string.IsNullOrEmpty(mLastReceivedMessageSenderNumber))
				{
					SMSMessage message = new SMSMessage { Number = mLastReceivedMessageSenderNumber, Text = ReplyText };
					mHardwareInterface.SendSMSReply(message);
				}
			}
			catch (Exception ex)
			{
				Host.Exception("SMSAndEmail.Devices.IncomingMessage: ", ex);
			}
			finally
			{
				// Clearing in finally stops a second call from replying again to the same sender,
				// even when the send threw.
				mLastReceivedMessageSenderNumber = string.Empty;
			}
		}

		[NodeFunction(DisplayName = "Send Reply", Description = "Sends the reply to the last sender of the received message.")]
		public void SendReply(CMString reply)
		{

			try
			{
				if (!string.IsNullOrEmpty(mLastReceivedMessageSenderNumber))
				{
					// The reply text comes from the argument, and ReplyText is left untouched.
					SMSMessage message = new SMSMessage { Number = mLastReceivedMessageSenderNumber, Text = reply.ToString() };
					mHardwareInterface.SendSMSReply(message);
				}
			}
			catch (Exception ex)
			{
				Host.Exception("SMSAndEmail.Devices.IncomingMessage: ", ex);
			}
			finally
			{
				mLastReceivedMessageSenderNumber = string.Empty;
			}
		}
		[NodeValue(Hidden = true)]
		public string ReplyText
		{
			get => mReplyText;
			set
			{
				mReplyText = value;
				OnPropertyChanged(nameof(ReplyText));
				// Observers get two notifications: first the raw text, then the text with
				// backslashes turned into dots, e.g. "on\off" becomes "on.off".
				mReplyText = mReplyText.Replace('\\', '.');
				OnPropertyChanged(nameof(ReplyText));
			}
		}
		#endregion

		#region Message Received
		private void OnHardwareInterfaceIncomingMessageReceived(SMSMessage incomingMessage)
		{
			bool allowed = false;

			//No recipients in address book is interpreted that all persons are allowed to send a command 
			if (AddressBook.Persons.Count == 0)
			{
				allowed = true;
			}
			else if ((from Person allowedRecipient in AddressBook.Persons select (string)allowedRecipient.ReferencedHost.GetSetting("GSMNumber")).Any((gsmNumber) =>
				gsmNumber == incomingMessage.Number))
			{
				// A listed person matches only when the GSMNumber setting of their referenced host
				// equals the incoming number exactly. The comparison is ordinal, so the same
				// number written another way does not match.
				allowed = true;
			}
			// A rejected sender leaves the previously remembered number in place as the reply
			// target.
			if (!allowed)
				return;

			// Stored for every accepted sender, even when the text below does not match, so a
			// reply can still go to that sender.
			mLastReceivedMessageSenderNumber = incomingMessage.Number;

			// Case-insensitive whole-text match.
			if (incomingMessage.Text.ToLowerInvariant().Equals(Text.ToLowerInvariant()))
			{
				// Raised through the node value rather than the property, so the value pulses as a
				// trigger instead of being stored; the property's change then tells its rest value (false).
				NodeValues.Single(x => x.Name == nameof(MessageReceived)).ObjectValueChanged(true);
				OnPropertyChanged(nameof(MessageReceived));
			}

		}
		#endregion
	}
}
