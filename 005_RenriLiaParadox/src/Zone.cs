/*
 * Keeps the live state of one alarm zone, chosen by ZoneNumber, as read-only boolean node values.
 * Two paths update it: OnStatusRequest parses a short status string, and OnSystemEventReceived
 * maps one event group onto one flag. Both ignore calls for any other zone number. Each value
 * setter does nothing when the value is unchanged; otherwise it raises the change and forces the
 * host to publish it. OnInit must run before events arrive, because event logging goes through the
 * Paradox node that OnInit looks up.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Log.Data;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Templates;
using RenriLia.Paradox.Driver.Data;

namespace RenriLia.Paradox
{
	[NodeInfo(DisplayName="Zone", Icon="DeviceBinaryInput.svg", Info = "Alarm zone.", Parents = "RenriLia.Paradox.Zones, RenriLia.Paradox ", Description = "Contains values which represent states of the controlled zone, defined by the ZoneNumber property.")]
	[Serializable]
	public class Zone : NodeBase
	{

		/// <summary>
		/// Set in OnInit from this node's grandparent. In the shown code it is used only to write
		/// debug logs for handled events.
		/// </summary>
		private Paradox mParadox;

		#region Settings

		private int s;

		[NodeSetting(DisplayName = "Zone Number", Description = "Number of the controlled partition.")]
		public int ZoneNumber
		{
			get => s;
			// Unlike the value setters below, this setter raises a change notification even when
			// the number is the same.
			set
			{
				s = value;
				OnPropertyChanged(nameof(ZoneNumber));
			}
		}

		#endregion

		#region Value

		private bool mOpen;
		
		[NodeValue(DisplayName = "Open", ReadOnly = true, Template = BasicTemplates.Movement)]
		public bool Open
		{
			get => mOpen;

			// Private, like the other value setters, so only the two update methods change state.
			// The equality check keeps repeated status reports from publishing an unchanged value
			// again.
			private set
			{
				if (mOpen == value)
					return;

				mOpen = value;
				OnPropertyChanged(nameof(Open));
				
				Host.ForcePropertyChange(nameof(Open));
			}
		}
		
		private bool mTamper;

		[NodeValue(DisplayName = "Tamper", ReadOnly = true, Template = BasicTemplates.Label)]
		public bool Tamper
		{
			get => mTamper;

			private set
			{
				if (mTamper == value)
					return;

				mTamper = value;
				OnPropertyChanged(nameof(Tamper));
				
				Host.ForcePropertyChange(nameof(Tamper));
			}
		}

		private bool mFireLoopTrouble;

		[NodeValue(DisplayName = "In Alarm", ReadOnly = true, Template = BasicTemplates.Alert)]
		public bool InAlarm
		{
			get => mInAlarm;

			private set
			{
				if (mInAlarm == value)
					return;

				mInAlarm = value;
				OnPropertyChanged(nameof(InAlarm));

				Host.ForcePropertyChange(nameof(InAlarm));
			}
		}

		private bool mInAlarm;

		[NodeValue(DisplayName = "Fire Alarm", ReadOnly = true, Template = BasicTemplates.Alert)]
		public bool FireAlarm
		{
			get => mFireAlarm;

			private set
			{
				if (mFireAlarm == value)
					return;

				mFireAlarm = value;
				OnPropertyChanged(nameof(FireAlarm));

				Host.ForcePropertyChange(nameof(FireAlarm));
			}
		}


		private bool mFireAlarm;

		[NodeValue(DisplayName = "Zone Bypassed", ReadOnly = true, Template = BasicTemplates.Label)]
		public bool Bypassed
		{
			get => mBypassed;

			private set
			{
				if (mBypassed == value)
					return;

				mBypassed = value;
				OnPropertyChanged(nameof(Bypassed));

				Host.ForcePropertyChange(nameof(Bypassed));
			}
		}

		private bool mSupervisionLost;

		[NodeValue(DisplayName = "Supervision Lost", ReadOnly = true, Template = BasicTemplates.Label)]
		public bool SupervisionLost
		{
			get => mSupervisionLost;

			private set
			{
				if (mSupervisionLost == value)
					return;

				mSupervisionLost = value;
				OnPropertyChanged(nameof(SupervisionLost));

				Host.ForcePropertyChange(nameof(SupervisionLost));
			}
		}

		private bool mLowBattery;

		[NodeValue(DisplayName = "Low Battery", ReadOnly = true, Template = BasicTemplates.Label)]
		public bool LowBattery
		{
			get => mLowBattery;

			private set
			{
				if (mLowBattery == value)
					return;

				mLowBattery = value;
				OnPropertyChanged(nameof(LowBattery));

				Host.ForcePropertyChange(nameof(LowBattery));
			}
		}

		private bool mBypassed;

		[NodeValue(DisplayName = "Fire Loop Trouble", ReadOnly = true, Template = BasicTemplates.Label)]
		public bool FireLoopTrouble
		{
			get => mFireLoopTrouble;

			private set
			{
				if (mFireLoopTrouble == value)
					return;

				mFireLoopTrouble = value;
				OnPropertyChanged(nameof(FireLoopTrouble));

				Host.ForcePropertyChange(nameof(FireLoopTrouble));
			}
		}

		#endregion

		#region Life cycle

		public Zone() : base()
		{			
		}

		/// <summary>
		/// Used when the node is deserialized; restoring stored data is passed entirely to
		/// NodeBase.
		/// </summary>
		public Zone(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{

		}

		protected override void OnCreate()
		{
			base.OnCreate();
			// A newly created node starts at zone 1, so it reacts to zone 1 until its number is
			// changed.
			ZoneNumber = 1;
		}


		protected override void OnInit()
		{
			base.OnInit();
			// Assumes the node tree is Paradox, then Zones, then Zone. A grandparent of any other
			// type makes this cast throw InvalidCastException.
			mParadox = (Paradox)Host.Parent.Parent.NodeObject;
		}

		/// <summary>
		/// The status string needs at least five characters. An empty string throws
		/// IndexOutOfRangeException before anything changes. A shorter non-empty string throws
		/// part-way, and the flags set before the failing index stay changed.
		/// </summary>
		public void OnStatusRequest(int id, string status)
		{
			if (id != ZoneNumber)
				return;
			// 'C' clears four flags together. 'O', 'T' and 'F' each set one flag and leave the
			// others as they were. Any other first character changes none of these four flags.
			switch (status[0])
			{
				case 'C':
					Open = false;
					Tamper = false;
					FireLoopTrouble = false;
					Bypassed = false;
					break;
				case 'O':
					Open = true;
					break;
				case 'T':
					Tamper = true;
					break;
				case 'F':
					FireLoopTrouble = true;
					break;
			}

			// Each of the remaining four positions counts as active for any character other than
			// 'O'. For example, "OOXOO" sets Open and FireAlarm to true, and InAlarm,
			// SupervisionLost and LowBattery to false.
			InAlarm = status[1] != 'O';
			FireAlarm = status[2] != 'O';
			SupervisionLost = status[3] != 'O';
			LowBattery = status[4] != 'O';

		}

		/// <summary>
		/// The zone is matched on eventNumber; areaNumber is not read.
		/// </summary>
		public void OnSystemEventReceived(EventGroup eventGroup,int eventNumber, int areaNumber)
		{
			if (eventNumber != ZoneNumber)
				return;
			var handled = true;
			// Only ZoneOk clears Open, and no event clears Bypassed or FireLoopTrouble; those two
			// return to false only through a 'C' status. ZoneTampered and ZoneTamper both set
			// Tamper.
			switch (eventGroup)
			{
				case EventGroup.ZoneOk:
					Open = false;
					break;
				case EventGroup.ZoneOpen:
					Open = true;
					break;
				case EventGroup.ZoneTampered:
					Tamper = true;
					break;
				case EventGroup.ZoneInFireLoopTrouble:
					FireLoopTrouble = true;
					break;
				case EventGroup.ZoneInAlarm:
					InAlarm = true;
					break;
				case EventGroup.ZoneAlarmRestore:
					InAlarm = false;
					break;
				case EventGroup.ZoneSupervisionTrouble:
					SupervisionLost = true;
					break;
				case EventGroup.ZoneSupervisionTroubleRestored:
					SupervisionLost = false;
					break;
				case EventGroup.FireAlarm:
					FireAlarm = true;
					break;
				case EventGroup.FireAlarmRestore:
					FireAlarm = false;
					break;
				case EventGroup.ZoneTamper:
					Tamper = true;
					break;
				case EventGroup.ZoneTamperRestore:
					Tamper = false;
					break;
				case EventGroup.LowBatteryOnZone:
					LowBattery = true;
					break;
				case EventGroup.LowBatteryOnZoneRestored:
					LowBattery = false;
					break;
				case EventGroup.ZoneBypassed:
					Bypassed = true;
					break;
				// These groups share the default branch, so no flag changes and nothing is logged.
				case EventGroup.EarlyToDisarmByUser:
				case EventGroup.LateToDisarmByUser:
				case EventGroup.SpecialAlarm:
				case EventGroup.DuressAlarmByUser:
				case EventGroup.ZoneShutdown:
				default:
					handled = false;
					break;

			}

			if (handled)
			{
				// For example, a ZoneOpen event for zone 3 logs "ZoneOpen Zone: 3".
				var message = $"{eventGroup} Zone: {eventNumber}";
				mParadox.WriteDebug(DebugLogSourceType.SenderReceive, message);
			}
		}
		#endregion
	}
}
