/*
 * Exposes a DSC alarm panel as a node and connects the node host to a DSCDriver, which OnInit
 * creates with this node passed in. Node functions and the partition methods check the connection
 * and forward commands to the driver. The functions that have a demo check run it first, so in
 * demo mode they do nothing. The On-prefixed methods turn event values and message strings into
 * change-notifying properties. mBaudRates converts between baud rate values and indexes in both
 * directions. OnInit also makes sure the "Partitions" and "Zones" child nodes exist, and OnAddZone
 * and OnAddPartition look those nodes up by name.
 */
#region Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BOSCommon.Drivers.Exceptions;
using BOSCommon.Log.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

using RenriLia.DSC.Common;
using RenriLia.DSC.Driver;

using BOSCommon.Drivers.Common;


#endregion

namespace RenriLia.DSC
{
	/// <summary>
	/// The keypad control and the allowed parent are given as type-name strings, so renaming those
	/// types or assemblies must be mirrored in these strings.
	/// </summary>
	[Serializable]
	[NodeInfo(DisplayName = "DSC",
		Icon = "DSC.svg",
		Info = "DSC (Digital Security Controls) driver.",
		Controls = "RenriLia.DSC.Controls.VirtualKeypad, RenriLia.DSC",
		Parents = "DorroFen.Devices, DorroFen")]
	public class DSC : NodeBaseDeviceDemo
	{
		/// <summary>
		/// mDriver is null until OnInit runs, so despite the non-null type this returns null if it
		/// is read before initialisation.
		/// </summary>
		public override IDriver Driver => mDriver!;

		/// <summary>
		/// Every command uses this with the null-forgiving operator, so each one assumes OnInit has
		/// already run.
		/// </summary>
		private DSCDriver? mDriver;

        #region Public Properties

        /// <summary>
        /// Searches every descendant of the host, not only the "Partitions" container, so a
        /// Partition placed anywhere under this device counts in OnAddPartition's duplicate check.
        /// </summary>
        public IEnumerable<Partition> Partitions => this.Host.GetDescendantsNodeObjectsOfType<Partition>();

        /// <summary>
        /// Like Partitions, this gathers Zone objects from the whole subtree, which OnAddZone uses
        /// to spot existing zone numbers.
        /// </summary>
        public IEnumerable<Zone> Zones => this.Host.GetDescendantsNodeObjectsOfType<Zone>();

        #endregion

		/// <summary>
		/// The list position is the baud rate index exchanged with the driver: 9600 is index 0,
		/// 19200 is 1, and so on up to 115200 at 4; SetBaudRate and OnBaudRateSet both depend on
		/// this order.
		/// </summary>
		private readonly List<int> mBaudRates;

		#region Status Flags

		/// <summary>
		/// Backs DuressAlarm, which OnDuressAlarm only pulses, so outside that call it is false.
		/// </summary>
		private bool mDuressAlarm;

		#endregion /Status Flags

		#region Event Flags

		/// <summary>
		/// Each flag backs a read-only node value whose private setter raises a change only when
		/// the value really changes.
		/// </summary>
		private bool mFireKeyAlarm;
		private bool mAmbulanceKeyAlarm;
		private bool mPoliceKeyAlarm;
		private bool mTwoWaySmokeAlarm;
		private bool mGeneralSystemTamper;
		private bool mACTrouble;
		private bool mBatteryTrouble;
		private bool mSystemBellTrouble;
		private bool mFireTrouble;
		private bool mTelephoneTrouble;
		private bool mTelephoneLine2Trouble;

		#endregion /Event Flags

        public DSC()
        {
			// Must stay identical to the list in the deserialization constructor, since the two
			// are built separately.
			mBaudRates = new List<int>
			{
				9600,
				19200,
				38400,
				57600,
				115200
			};
        }

		public DSC(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// This constructor doesn't chain to the parameterless one, so the list is rebuilt
			// here; without it mBaudRates would be null after loading.
			mBaudRates = new List<int>
			{
				9600,
				19200,
				38400,
				57600,
				115200
			};
		}

		#region BOSCommon

		protected override void OnCreate()
		{
			base.OnCreate();

			// These defaults apply to a newly created node; 9600 is index 0 of mBaudRates.
			HardwareInterfaceType = InterfaceTypes.IT100;
			COMPort = "COM1";
			BaudRate = 9600;
		}

		[NodeSetting(
			DisplayName = "Interface Type",
			Description = "Type of communicator module used in the security system." )]
		public InterfaceTypes HardwareInterfaceType
		{
			get => field;
			// Unlike the alarm values, settings raise a change on every assignment, even when the
			// value is unchanged.
			set
			{
				field = value;
				OnPropertyChanged(nameof(HardwareInterfaceType));
			}
		}

		[NodeSetting("COM Port", Validator = "Common.COMPortValidator", Editor = "General.TypeEditors.COMPortSelector")]
		public string COMPort
		{
			get => field;
			set
			{
				field = value;
				OnPropertyChanged(nameof(COMPort));
			}
		}

		[NodeSetting(
			DisplayName = "Baud Rate",
			Editor = "Devices.DSC.BaudRateSelector" )]
		public int BaudRate
		{
			get => field;
			set
			{
				field = value;
				OnPropertyChanged(nameof(BaudRate));
			}
		}

		/// <summary>
		/// The filter shows this setting only while HardwareInterfaceType is IT100; SendVirtualKey
		/// doesn't read this flag.
		/// </summary>
		[NodeSetting(
			DisplayName =  "Virtual Keypad",
			FilterPropertyName = nameof(HardwareInterfaceType),
	        FilterPropertyValue = InterfaceTypes.IT100,
			Description = "Enable virtual keypad mode.")]
        public bool VirtualKeypad
        {
	        get => field;
	        set
	        {
		        field = value;
		        OnPropertyChanged(nameof(VirtualKeypad));
	        }
        }

		[NodeValue(
			DisplayName = "Duress Alarm",
			Description = "Duress alarm (can be used for trigger only).",
			Template = "Alert",
			ReadOnly = true )]
		public bool DuressAlarm
		{
			get => mDuressAlarm;
			private set
			{
				// The equality guard means only real transitions notify, and OnDuressAlarm depends
				// on it to produce exactly one rise and one fall.
				if ( mDuressAlarm == value )
					return;

				mDuressAlarm = value;
				OnPropertyChanged(nameof(DuressAlarm));
			}
		}

		[NodeValue(
			DisplayName = "Fire Key Alarm",
			Description = "State of fire key alarm.",
			Template = "Alert",
			ReadOnly = true )]
		public bool FireKeyAlarm
		{
			get => mFireKeyAlarm;
			private set
			{
				if ( mFireKeyAlarm == value )
					return;

				mFireKeyAlarm = value;
				OnPropertyChanged(nameof(FireKeyAlarm));
			}
		}

		[NodeValue(
			DisplayName = "Ambulance Key Alarm",
			Description = "State of ambulance key alarm.",
			Template = "Alert",
			ReadOnly = true )]
		public bool AmbulanceKeyAlarm
		{
			get => mAmbulanceKeyAlarm;
			private set
			{
				if ( mAmbulanceKeyAlarm == value )
					return;

				mAmbulanceKeyAlarm = value;
				OnPropertyChanged(nameof(AmbulanceKeyAlarm));
			}
		}

		[NodeValue(
			DisplayName = "Police Key Alarm",
			Description = "State of police key alarm.",
			Template = "Alert",
			ReadOnly = true )]
		public bool PoliceKeyAlarm
		{
			get => mPoliceKeyAlarm;
			private set
			{
				if ( mPoliceKeyAlarm == value )
					return;

				mPoliceKeyAlarm = value;
				OnPropertyChanged(nameof(PoliceKeyAlarm));
			}
		}

		[NodeValue(
			DisplayName = "Smoke Alarm",
			Description = "State of two way smoke alarm.",
			Template = "Alert",
			ReadOnly = true )]
		public bool TwoWaySmokeAlarm
		{
			get => mTwoWaySmokeAlarm;
			private set
			{
				if ( mTwoWaySmokeAlarm == value )
					return;

				mTwoWaySmokeAlarm = value;
				OnPropertyChanged(nameof(TwoWaySmokeAlarm));
			}
		}

		[NodeValue(
			DisplayName = "General System Tamper",
			Description = "General tamper state.",
			Template = "Alert",
			ReadOnly = true )]
		public bool GeneralSystemTamper
		{
			get => mGeneralSystemTamper;
			private set
			{
				if ( mGeneralSystemTamper == value )
					return;

				mGeneralSystemTamper = value;
				OnPropertyChanged(nameof(GeneralSystemTamper));
			}
		}

		[NodeValue(
			DisplayName = "AC Trouble",
			Description =
				"Alarm system's AC power state. If the value is true the system is not connected to AC power and is using its internal battery. If the value is false there are no problems.",
			Template = "Alert",
			ReadOnly = true )]
		public bool ACTrouble
		{
			get => mACTrouble;
			private set
			{
				if ( mACTrouble == value )
					return;

				mACTrouble = value;
				OnPropertyChanged(nameof(ACTrouble));
			}
		}

		[NodeValue(
			DisplayName = "Battery Trouble",
			Description =
				"Alarm system's internal battery state. If the value is true the battery is getting weak or it is missing from the system. If the value is false there are no problems.",
			Template = "Alert",
			ReadOnly = true )]
		public bool BatteryTrouble
		{
			get => mBatteryTrouble;
			private set
			{
				if ( mBatteryTrouble == value )
					return;

				mBatteryTrouble = value;
				OnPropertyChanged(nameof(BatteryTrouble));
			}
		}

		[NodeValue(
			DisplayName = "Bell Trouble",
			Description = "Trouble state of alarm system's bell.",
			Template = "Alert",
			ReadOnly = true )]
		public bool SystemBellTrouble
		{
			get => mSystemBellTrouble;
			private set
			{
				if ( mSystemBellTrouble == value )
					return;

				mSystemBellTrouble = value;
				OnPropertyChanged(nameof(SystemBellTrouble));
			}
		}

		[NodeValue(
			DisplayName = "Fire Trouble",
			Description = "Fire trouble state.",
			Template = "Alert",
			ReadOnly = true )]
		public bool FireTrouble
		{
			get => mFireTrouble;
			private set
			{
				if ( mFireTrouble == value )
					return;

				mFireTrouble = value;
				OnPropertyChanged(nameof(FireTrouble));
			}
		}

		[NodeValue(
			DisplayName = "Telephone Trouble",
			Description = "Trouble state of system telephone line.",
			Template = "Alert",
			ReadOnly = true )]
		public bool TelephoneTrouble
		{
			get => mTelephoneTrouble;
			private set
			{
				if ( mTelephoneTrouble == value )
					return;

				mTelephoneTrouble = value;
				OnPropertyChanged(nameof(TelephoneTrouble));
			}
		}

		[NodeValue(
			DisplayName = "Telephone Line2 Trouble",
			Description = "Trouble state of system telephone line 2.",
			Template = "Alert",
			ReadOnly = true )]
		public bool TelephoneLine2Trouble
		{
			get => mTelephoneLine2Trouble;
			private set
			{
				if (mTelephoneLine2Trouble == value)
					return;

				mTelephoneLine2Trouble = value;
				OnPropertyChanged(nameof(TelephoneLine2Trouble));
			}
		}

		[NodeFunction(
			DisplayName =  "Fire Panic Alarm",
			Description = "Triggers the fire panic alarm.")]
        public void FirePanicAlarm()
        {
            // The demo check comes before the connection check, so in demo mode the call returns
            // quietly instead of throwing.
            if (DemoMode == true)
            {
                return;
            }

            if (Connected == false)
                throw new NotConnectedException(Host.Path, "[DeviceNotConnected]");

            mDriver!.TriggerPanicButton(DSCDriver.PanicKeys.Fire);
        }

        [NodeFunction(
			DisplayName = "Police Panic Alarm",
			Description = "Triggers the police panic alarm.")]
        public void PolicePanicAlarm()
        {
            if (DemoMode == true)
            {
                return;
            }

            if (Connected == false)
                throw new NotConnectedException(Host.Path, "[DeviceNotConnected]");

            mDriver!.TriggerPanicButton(DSCDriver.PanicKeys.Police);
        }

        [NodeFunction(
			DisplayName = "Ambulance Panic Alarm",
			Description = "Triggers the ambulance panic alarm.")]
        public void AmbulancePanicAlarm()
        {
            if (DemoMode == true)
            {
                return;
            }

            if (Connected == false)
                throw new NotConnectedException(Host.Path, "[DeviceNotConnected]");

            mDriver!.TriggerPanicButton(DSCDriver.PanicKeys.Auxilary);
        }

        [NodeFunction(
			DisplayName = "Set System Time and Date",
			Description = "Sets the DSC alarm panel to current system time of the server.")]
        public void SetTimeDate()
        {
	        // DateTime.Now gives the server's local time; it is split into minute, hour, day,
	        // month and full year in the order the driver call expects.
	        var now = DateTime.Now;

	        // There is no demo check here, so in demo mode this still throws when the panel isn't
	        // connected.
	        if (Connected == false)
                throw new NotConnectedException(Host.Path, "[DeviceNotConnected]");

            mDriver!.SetTimeAndDate(now.Minute, now.Hour, now.Day, now.Month, now.Year);
        }

        [NodeFunction(Hidden = true)]
        public void SetBaudRate(int baudRate)
        {
	        if (Connected == false)
                throw new NotConnectedException(Host.Path, "[DeviceNotConnected]");

			// Convert the baud rate to baud rate index
            var baudRateIndex = mBaudRates.IndexOf(baudRate);

            mDriver!.SetBaudRate(baudRateIndex);
        }

		[NodeFunction(Hidden = true)]
        public void SendVirtualKey(string key)
        {
	        // The virtual key string is forwarded unchanged; demo mode drops it before the
	        // connection is checked.
	        if (DemoMode == true)
	        {
		        return;
	        }

	        if (Connected == false)
                throw new NotConnectedException(Host.Path, "[DeviceNotConnected]");

	        mDriver!.SendVirtualKey(key);
        }

        #endregion

        #region NodeBase methods

        protected override void OnInit()
		{
			base.OnInit();

			// The driver is created before the child nodes are checked, so the driver exists
			// whatever happens to the child nodes afterwards.
			mDriver = new DSCDriver(this);

			var partitionsNode = Host.GetNode( "Partitions", true );

			// If a node named "Partitions" holds some other type, it is renamed to "Partitions1"
			// and a new container is added, so the name refers to a Partitions object after this
			// step.
			if ( partitionsNode == null )
				Host.AddSubnode( "Partitions", new Partitions() );
			else if ( !(partitionsNode.NodeObject is Partitions) )
			{
				partitionsNode.Rename("Partitions1");
				Host.AddSubnode( "Partitions", new Partitions() );
			}

			var zonesNode = Host.GetNode( "Zones", true );

			// Zones get the same treatment, so OnAddZone can rely on GetNode("Zones", true)
			// returning a Zones container.
			if ( zonesNode == null )
				Host.AddSubnode( "Zones", new Zones() );
			else if ( !(zonesNode.NodeObject is Zones) )
			{
				zonesNode.Rename("Zones1");
				Host.AddSubnode( "Zones", new Zones() );
			}
		}

		#endregion

		#region Public Methods

		public void Disarm(int partitionNumber, string code)
		{
			// Unlike the panic functions, the partition commands have no demo check and throw
			// whenever the panel isn't connected.
			if ( Connected == false )
				throw new NotConnectedException( Host.Path, "[DeviceNotConnected]" );

			// The partition number and code are passed to the driver as given, with no range check
			// here.
			mDriver!.PartitionDisarm(partitionNumber, code);
		}

		public void Away(int partitionNumber)
		{
			if ( Connected == false )
				throw new NotConnectedException( Host.Path, "[DeviceNotConnected]" );

			mDriver!.PartitionAway(partitionNumber);
		}

		public void Stay(int partitionNumber)
		{
			if ( Connected == false )
				throw new NotConnectedException( Host.Path, "[DeviceNotConnected]" );

			mDriver!.PartitionStayArm(partitionNumber);
		}

		public void OnDuressAlarm()
		{
			// Pulses the value: two notifications, true then false, so watchers can trigger on it
			// while the stored state always ends false.
			DuressAlarm = true;
			DuressAlarm = false;
		}

		public void OnFireKeyAlarm(bool alarm)
		{
			// Notification happens only when the incoming value differs from the current one; the
			// remaining On...Alarm and On...Trouble methods follow the same pattern.
			if (FireKeyAlarm == alarm)
				return;

			FireKeyAlarm = alarm;
		}

		public void OnAmbulanceKeyAlarm(bool alarm)
		{
			if ( AmbulanceKeyAlarm == alarm )
				return;

			AmbulanceKeyAlarm = alarm;
		}

		public void OnPoliceKeyAlarm(bool alarm)
		{
			if ( PoliceKeyAlarm == alarm )
				return;

			PoliceKeyAlarm = alarm;
		}

		public void OnTwoWaySmokeAlarm(bool alarm)
		{
			if ( TwoWaySmokeAlarm == alarm )
				return;

			TwoWaySmokeAlarm = alarm;
		}

		public void OnBatteryTrouble(bool trouble)
		{
			if ( BatteryTrouble == trouble )
				return;

			BatteryTrouble = trouble;
		}

		public void OnACTrouble(bool trouble)
		{
			if ( ACTrouble == trouble )
				return;

			ACTrouble = trouble;
		}

		public void OnSystemBellTrouble(bool trouble)
		{
			if ( SystemBellTrouble == trouble )
				return;

			SystemBellTrouble = trouble;
		}

		public void OnTelephoneLineTrouble(bool trouble)
		{
			if ( TelephoneTrouble == trouble )
				return;

			TelephoneTrouble = trouble;
		}

		public void OnTelephoneLine2Trouble(bool trouble)
		{
			if ( TelephoneLine2Trouble == trouble )
				return;

			TelephoneLine2Trouble = trouble;
		}

		public void FTCTrouble()
		{
			// Only posts a warning message with this key to the host; no property records the
			// condition.
			Host.Message( MessageType.Warning, "[FTCTrouble]" );
		}

		public void OnGeneralSystemTamper(bool alarm)
		{
			if ( GeneralSystemTamper == alarm )
				return;

			GeneralSystemTamper = alarm;
		}

		public void OnFireTrouble(bool trouble)
		{
			if ( FireTrouble == trouble )
				return;

			FireTrouble = trouble;
		}

		public void OnDSCBufferNearFull()
		{
			// Like FTCTrouble, this only posts a warning and keeps no state.
			Host.Message( MessageType.Warning, "[BufferNearFull]" );
		}

		internal void OnAddZone( int zoneId, string name )
		{
			// AddSubnode runs the new node's OnCreate (number 1), so the number is set after it.
			if (Zones.FirstOrDefault(x => x.ZoneNumber == zoneId) is not { } zone)
				((Zone)Host.GetNode( "Zones", true ).AddSubnode(name, new Zone()).NodeObject).ZoneNumber = zoneId;
		}

		internal void OnAddPartition( int zoneId, string name )
		{
			// The zoneId parameter holds the partition number here. AddSubnode creates the node,
			// and the number is set on it afterwards. An existing partition with that number means
			// nothing is added.
			if (Partitions.FirstOrDefault(x => x.PartitionNumber == zoneId) is not { } partition)
				((Partition)Host.GetNode( "Partitions", true ).AddSubnode(name, new Partition()).NodeObject).PartitionNumber = zoneId;
		}

		public void OnBaudRateSet(int baudRateIndex)
		{
            // Reverses SetBaudRate's mapping, e.g. index 4 gives 115200; an index outside 0 to 4
            // makes ElementAt throw ArgumentOutOfRangeException.
            BaudRate = mBaudRates.ElementAt(baudRateIndex);
		}

		/// <summary>
		/// The version message is received and discarded.
		/// </summary>
		public void OnSoftwareVersion( string message )
		{
		}

		#endregion

		#region LCD display

        /// <summary>
        /// Holds HTML-ready text built by OnLcdChange and raises a change on every set, even when
        /// the text is unchanged.
        /// </summary>
        [NodeValue(Hidden = true)]
		public string LcdUpdate
		{
			get;
			protected set
			{
				field = value;

				OnPropertyChanged(nameof(LcdUpdate));
			}
        }

        [NodeValue(Hidden = true)]
		public string LcdCursor
        {
	        get;
			protected set
			{
				field = value;

				OnPropertyChanged(nameof(LcdCursor));
			}
        }

		#endregion

		#region Status LEDs and buttons

        /// <summary>
        /// The status strings below are stored raw, exactly as the On...Status methods receive
        /// them, with no parsing.
        /// </summary>
        [NodeValue(Hidden = true)]
		public string BuzzerStatus
        {
	        get;
			protected set
			{
				field = value;

				OnPropertyChanged(nameof(BuzzerStatus));
			}
        }

        [NodeValue(Hidden = true)]
		public string BeepStatus
        {
	        get;
			protected set
			{
				field = value;

				OnPropertyChanged(nameof(BeepStatus));
			}
        }

        [NodeValue(Hidden = true)]
		public string ToneStatus
        {
	        get;
			protected set
			{
				field = value;

				OnPropertyChanged(nameof(ToneStatus));
			}
        }

        [NodeValue(Hidden = true)]
		public string LedReady
        {
	        get;
			protected set
			{
				field = value;

				OnPropertyChanged(nameof(LedReady));
			}
        }

        [NodeValue(Hidden = true)]
		public string LedArmed
        {
	        get;
			protected set
			{
				field = value;

				OnPropertyChanged(nameof(LedArmed));
			}
        }

        [NodeValue(Hidden = true)]
		public string LedTrouble
        {
	        get;
			protected set
			{
				field = value;

				OnPropertyChanged(nameof(LedTrouble));
			}
        }

        [NodeValue(Hidden = true)]
		public string LedAC
        {
	        get;
			protected set
			{
				field = value;

				OnPropertyChanged(nameof(LedAC));
			}
        }

		#endregion /Status LEDs and buttons

		#region Keypad events

        public void OnLcdChange(string message)
        {
            // Remove the LCD message indicator from message
            var trimmedMsg = message.Substring(5, message.Length - 5);

            // Insert line break and replace spaces with &nbsp;
            trimmedMsg = trimmedMsg.Insert(16, "<br>").Replace(" ", "&nbsp;");

            // Set the message at BOS node
            LcdUpdate = trimmedMsg;
        }

        public void OnLcdCursor(string message)
        {
            LcdCursor = message;
        }

        public void OnLedStatus(string message)
        {
            // Split the message to location and LED state
            var led = message.Substring(0, 1);
            var state = message.Substring(1, 1);

            // Only LEDs 1, 2, 5 and 9 have properties; any other LED number is ignored.
            switch(led)
            {
                case "1":
                    LedReady = state;
                    break;

                case "2":
                    LedArmed = state;
                    break;

                case "5":
                    LedTrouble = state;
                    break;

                case "9":
                    LedAC = state;
                    break;
            }
        }

        public void OnBeepStatus(string message)
        {
            // Beep, tone and buzzer messages are stored whole, and each set notifies even if the
            // text is unchanged.
            BeepStatus = message;
        }

        public void OnToneStatus(string message)
        {
            ToneStatus = message;
        }

        public void OnBuzzerStatus(string message)
        {
            BuzzerStatus = message;
        }

        /// <summary>
        /// Door chime messages are received and discarded.
        /// </summary>
        public void OnDoorChimeStatus(string message)
        {
        }

        #endregion /Keypad events
    }
}
