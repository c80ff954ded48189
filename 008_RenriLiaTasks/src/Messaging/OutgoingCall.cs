/*
 * Places calls through the users node's gateway when Call runs, to at most two numbers, and can
 * suppress further calls for a set number of minutes. OnCreate sets the defaults. OnInit restores
 * Enabled from saved values and builds a one-shot timer only if blocking is on with a positive
 * interval, so blocking settings take effect at the next init. Call collects numbers either from
 * the first users in the user list or from the address book and hands them to the gateway. It then
 * starts the timer and sets the blocked flag, which the timer's Elapsed handler clears.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.ValueTypes;
using DorroFen;
using DorroFen.Helpers;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Timers;

namespace RenriLia.Tasks.Messaging
{

	[NodeInfo(DisplayName = "Call", Icon = "OutgoingMessage.svg",
		Info = "OutgoingCall is used for calling",
		Description = "OutgoingCall can be used for alerting the user about system events. Up to two numbers can be called for an event.",
		Parents = "DorroFen.Messaging, DorroFen; DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen",
		Catergory = "Tasks")]
	[Serializable]
	public class OutgoingCall : NodeBase
	{
		#region Fields
		/// <summary>
		/// Size given to a new address book and the cap on how many users the "first users" choice
		/// takes.
		/// </summary>
		private int mMaxRecipients = 2;
		private System.Timers.Timer mBlockingCallTimer;
		/// <summary>
		/// Set only when a blocking timer exists; while true, Call does nothing.
		/// </summary>
		private bool mCallBlocked = false;
		#endregion

		#region Node
		public OutgoingCall()
		{
		}

		public OutgoingCall(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		protected override void OnCreate()
		{
			base.OnCreate();

			//Set public fields that need initialization
			AddressBook = new Addresses(mMaxRecipients);
			BlockIntervalMinutes = 2;
			Enabled = true; 
		}
		#endregion

		#region Node Settings
		private Addresses _addressBook;
		[NodeSetting(DisplayName = "Call Recipients", Description = "Call Recipents", Editor = "General.Config.Messages.RecipientTypeEditorCall")]
		public Addresses AddressBook
		{
			get => _addressBook;
			set
			{
				_addressBook = value;
				OnPropertyChanged(nameof(AddressBook));
			}
		}
		private bool _blockSending;
		[NodeSetting(DisplayName = "Block Calling", Category = "\tBlocking", Description = "Block consecutive calling for interval specified in minutes.")]
		public bool BlockSending
		{
			get => _blockSending;
			set
			{
				_blockSending = value;
				OnPropertyChanged(nameof(BlockSending));
			}
		}
		private int _blockIntervalMinutes;
		[NodeSetting(DisplayName = "Block Interval Minutes", Category = "\tBlocking", Description = "Time interval in minutes for blocking of consecutive calling.")]
		public int BlockIntervalMinutes
		{
			get => _blockIntervalMinutes;
			set
			{
				_blockIntervalMinutes = value;
				OnPropertyChanged(nameof(BlockIntervalMinutes));
			}
		}
		#endregion

		#region Send message and blocking timer
		[NodeFunction(DisplayName = "Call", Description = "Call Recipients.")]
		public void Call()
		{
			if (Enabled && (!mCallBlocked))
			{
				List<string> sendList = new List<string>();
				// An address book whose text starts with "[First" means the first users in the
				// user list rather than named persons. With 5 users and a limit of 2, users[0] and
				// users[1] are taken; with 1 user, only users[0]. Users without a GSM number are
				// skipped, so the list can end up shorter.
				if (AddressBook.ToString().StartsWith("[First"))
				{
					List<DorroFen.User> users = ((DorroFen.Users)Host.UsersHost.NodeObject).GetAllUsers();
					int maxRecipients = mMaxRecipients;
					if (users.Count < maxRecipients)
					{
						maxRecipients = users.Count;
					}
					for (int cnt = 0; cnt < maxRecipients; cnt++)
					{
						if (!string.IsNullOrEmpty(users[cnt].GSMNumber))
						{
							sendList.Add(users[cnt].GSMNumber);
						}
					}
				}
				else
				{
					// Named persons: each referenced user's GSM number is added when present.
					foreach (Person person in AddressBook.Persons)
					{
						if (!string.IsNullOrEmpty(((DorroFen.User)person.ReferencedHost.NodeObject).GSMNumber))
						{
							sendList.Add(((DorroFen.User)person.ReferencedHost.NodeObject).GSMNumber);
						}
					}
				}
				((DorroFen.Users)Host.UsersHost.NodeObject).CallMultipleUserThroughGateway(sendList);
				// Without a timer (blocking off at init, or interval zero or below), calls are
				// never blocked.
				if (mBlockingCallTimer != null)
				{
					mBlockingCallTimer.Start();
					mCallBlocked = true;
				}

			}
		}

		private bool _enabled;
		[NodeValue(DisplayName = "Enabled", Description = "Enables/disables operation of task.", Template = "Enabled")]
		public bool Enabled
		{
			get => _enabled;
			set
			{
				_enabled = value;
				OnPropertyChanged(nameof(Enabled));
			}
		}

		protected override void OnInit()
		{
			base.OnInit();
			// The saved value wins; the current Enabled value is only the fallback.
			Enabled = (bool)Host.GetSavedValue("Enabled", Enabled);
			if (BlockSending && (BlockIntervalMinutes > 0))
			{
				// Minutes to milliseconds, e.g. 2 gives 120000; AutoReset false makes it fire once
				// per Start.
				mBlockingCallTimer = new System.Timers.Timer(BlockIntervalMinutes * 60 * 1000) { AutoReset = false };
				mBlockingCallTimer.Elapsed += mBlockingCallTimer_Elapsed; ;
			}
		}

		private void mBlockingCallTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// Unblocks so the next Call goes through; Call starts the timer again.
			mBlockingCallTimer.Stop();
			mCallBlocked = false;
		}
		#endregion
	}
}
