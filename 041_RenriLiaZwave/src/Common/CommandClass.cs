using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Drivers.Common;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using BOSCommon.Obsolete;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using System.Collections.Concurrent;
using BOSCommon.Log.Common;
using BOSCommon.Log.Data;
using RenriLia.Zwave.Helpers;

namespace RenriLia.Zwave.Common
{
	/// <summary>
	/// Represents a Z-Wave command class and provides methods for managing its configuration and lifecycle.
	/// </summary>
	/// <remarks>A CommandClass serves as the base for implementing specific Z-Wave command classes,
	/// supporting configuration, status reporting, and command execution on Z-Wave nodes. Derived classes should
	/// implement CommandClassId and OnStatusReceived to handle command class-specific logic. Instances of this class are
	/// typically managed by a Zwave node and participate in the node's command class collection. Thread safety of
	/// instance methods depends on external synchronization; callers are responsible for managing concurrent access if
	/// required.</remarks>
	[Serializable]
	public abstract class CommandClass : NodeBase, IConvertSettings
	{

        /// <summary>
        /// Completed by SetConfigured or SetTimeout; ConfigureAsync waits on it for up to ten
        /// seconds. It is created only in Init, so ConfigureAsync needs Init to have run first.
        /// </summary>
        AsyncManualResetEvent mConfiguring;

		/// <summary>
		/// Hides the base Node member, so code holding this object as NodeBase sees a different
		/// field than this one.
		/// </summary>
		public new Node Node;

		private int _Version;
		private byte _Instance;

		private bool _Configured;
		private bool _NoResponse;
		private bool _Slave;

		protected CommandClass()
		{
		}

		protected CommandClass(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		/// <summary>
		/// Each status is matched against this id before any handler runs, so it must equal the
		/// class byte in incoming reports.
		/// </summary>
		public abstract byte CommandClassId { get; }

		public abstract void OnStatusReceived(byte[] data);

		[NodeSetting(DisplayName = "ID", ReadOnly = true)]
		public byte ID
		{
			get
			{
				return CommandClassId;
			}
		}

		[NodeSetting(DisplayName = "Name", ReadOnly = true)]
		public string Name
		{
			get
			{
				return CommandClassHelper.SplitCamelCase(GetType().Name);
			}
		}

		[NodeSetting(DisplayName = "Version", ReadOnly = true)]
		public int Version
		{
			get { return _Version; }
			set
			{
				_Version = value;
				OnPropertyChanged("Version");
			}
		}

		[NodeSetting(DisplayName = "Instance", Description = "Instance number", ReadOnly = true)]
		public byte Instance
		{
			get { return _Instance; }
			set
			{
				_Instance = value;
				OnPropertyChanged("Instance");
			}
		}

		[NodeSetting(Hidden = true)]
		public bool Configured
		{
			get { return _Configured; }
			set
			{
				_Configured = value;
				// IsConfigured is derived from this flag, so bindings to it are notified here as
				// well.
				OnPropertyChanged("IsConfigured"); 
				OnPropertyChanged("Configured");
			}
		}

		[NodeSetting(Hidden = true)]
		public bool NoResponse
		{
			get { return _NoResponse; }
			set
			{
				_NoResponse = value;
				// Another input to IsConfigured, so it is notified too.
				OnPropertyChanged("IsConfigured");
				OnPropertyChanged("NoResponse");
			}
		}

		[NodeSetting(Hidden = true)]
		public bool Slave
		{
			get { return _Slave; }
			set
			{
				_Slave = value;
				OnPropertyChanged("Slave");
			}
		}

		public bool IsConfigured
		{
			// A class that timed out with no response counts as configured, so ConfigureAsync does
			// not retry it until ResetConfigured clears both flags.
			get { return Configured || NoResponse; }
		}

		public virtual void Init(Node node)
		{
			Node = node;
            mConfiguring = new AsyncManualResetEvent();
		}

		public virtual void ConfigureCommandClass()
		{
			SetConfigured();
		}

		public void StatusUpdate(ZwaveStatus zw)
		{
			try
			{
				if (CommandClassId != zw.ClassId)
					return;

				// Class 32 reports go to the per-instance handler with the raw instance and skip
				// the instance filter, so one object sees every instance.
				if (zw.ClassId == 32)
				{
					OnStatusReceivedWithInstance(zw.Instance, zw.Data);
					return;
				}

                if (CheckInstance(zw))
                    OnStatusReceived(zw.Data);
			}
			catch (Exception e)
			{
				Node.DeviceException("StatusUpdate error in command class " + GetType().Name, e);
			}
		}

		private bool CheckInstance(ZwaveStatus zw)
		{
			// A report with instance 0 is the unaddressed form and belongs to an object at
			// instance 0 or 1; otherwise the instances must match exactly. Example: report 0 with
			// Instance 1 passes, report 2 with Instance 1 does not.
			bool defaultInstance = zw.Instance == 0 && Instance <= 1;
			return defaultInstance || zw.Instance == Instance;
		}
		
		public virtual void OnStatusReceivedWithInstance(byte instance, byte[] data)
		{
		}

		public virtual void BasicStatusReceived(byte instance, byte[] data)
		{
		}

        public async Task ConfigureAsync(CancellationToken cancellationToken)
        {
            if (IsConfigured)
                return;

            Node.WriteDebug(DebugLogSourceType.Device, Name + " configuration start");

            // Clears only Configured; NoResponse is already false here, since IsConfigured
            // returned early otherwise.
            Configured = false;

			// Reset must come before the version request, because a reply that arrives quickly
			// calls Set, and a later Reset would wipe it and force the full timeout.
			mConfiguring.Reset();
			// Sub-features added through AddCommand take their version from the parent, so they
			// configure without a version query.
			if  (Slave)
				ConfigureCommandClass();
			else
				GetVersion(cancellationToken);

            try
            {
                // Both a timeout and a cancellation only log; the class stays unconfigured, and a
                // reply that arrives later still completes it.
                Task triggeredTask = await Task.WhenAny(mConfiguring.Task, Task.Delay(TimeSpan.FromSeconds(10), cancellationToken));

                if (triggeredTask != mConfiguring.Task)
                    Node.WriteDebug(DebugLogSourceType.Device, Name + " configuration TIMEOUT!");
            }
            catch (OperationCanceledException)
            {
                Node.WriteDebug(DebugLogSourceType.Device, Name + " configuration CANCELED!");
            }
        }

        public void GetVersion(CancellationToken cancellationToken = default(CancellationToken))
        {
            // The version command class itself, or a node lacking one, cannot be queried, so it
            // configures at once with the current Version.
            if (Node.VersionCmd != null && Node.VersionCmd != this)
            {
                // Not awaited; the outcome arrives through OnGetVersion, and ConfigureAsync waits
                // on the event instead.
                HandleGetVersionAsync(cancellationToken);
            }
            else
            {
                ConfigureCommandClass();
            }
        }

        private async Task HandleGetVersionAsync(CancellationToken cancellationToken)
        {
            try
            {
                int? version = await Node.VersionCmd.GetCommandVersionAsync(CommandClassId, cancellationToken);

                // A null version leaves the class unconfigured, so ConfigureAsync ends by timeout.
                if (version.HasValue)
                {
                    OnGetVersion(version.Value);
                }
            }
            catch (Exception ex)
            {
                Node.WriteDebug(DebugLogSourceType.WarningError, Name + " GetVersion failed: " + ex.Message);
            }
        }

        public void OnGetVersion(int version)
        {
            Version = version;
            ConfigureCommandClass();
        }

        public virtual void SetConfigured()
        {
            Configured = true;
            Node.WriteDebug(DebugLogSourceType.Device, Name + " configuration complete");
            Node.SaveCommandClasses();
            // Null-conditional because mConfiguring exists only after Init.
            mConfiguring?.Set();
        }

        public virtual void SetTimeout(bool noResponse)
        {
            // With false the waiter is still released and the save still runs, but the class stays
            // unconfigured and will be tried again.
            if (noResponse)
            {
                NoResponse = true;
                Node.Host.Message(MessageType.Warning, "No response to " + Name + ".");
            }

            Node.WriteDebug(DebugLogSourceType.WarningError, Name + " configuration timeout");
            Node.SaveCommandClasses();
            mConfiguring?.Set();
        }

        /// <summary>
        /// Polls the node for a specific command type and handles the response using the provided status handler.
        /// </summary>
        /// <remarks>Use this method to poll a node for a command and specify how to process the
        /// response. The response type is mapped using a byte value representing the enum.</remarks>
        /// <param name="commandType">The command type to poll for.</param>
        /// <param name="responseType">The expected response type to filter the poll results. Must be convertible to a byte value.</param>
        /// <param name="statusHandler">A delegate to handle the response status from the polled command.</param>
        /// <param name="bytes">Optional. Additional byte data to include with the poll request, or null if not required.</param>
        public void PollCommand(Enum commandType, Enum responseType, StatusHandlerDelegate statusHandler, byte[] bytes = null)
        {
            // Convert.ToByte throws OverflowException when the enum value is outside 0 to 255.
            byte rt = Convert.ToByte(responseType);
            ZwaveCommand command = new ZwaveCommand(this, commandType, ZwavePacketType.Get,
                bytes, rt, statusHandler);
            // Unlike GetCommand, the command goes to the node's poll path instead of being sent
            // directly.
            Node.Poll(command);
        }

        /// <summary>
        /// Sends a get command to the Z-Wave node with the specified command and response types, optional command data,
        /// and a handler for processing the response.
        /// </summary>
        /// <remarks>The response type is mapped to a byte response code, and the provided
        /// handler will be invoked when a response is received.</remarks>
        /// <param name="commandType">The enumeration value representing the type of command to send to the node.</param>
        /// <param name="responseType">The enumeration value representing the expected type of response from the node.</param>
        /// <param name="statusHandler">A delegate that will be invoked when a response to the command is received.</param>
        /// <param name="bytes">An optional array of bytes representing the command data to send with the command. Pass null if no additional data is
        /// required.</param>
        public void GetCommand(Enum commandType, Enum responseType, StatusHandlerDelegate statusHandler, byte[] bytes = null)
        {
            byte rt = Convert.ToByte(responseType);
            ZwaveCommand command = new ZwaveCommand(this, commandType, ZwavePacketType.Get, 
                bytes, rt, statusHandler);
            Node.Send(command);
        }

        /// <summary>
        /// Sends a set command to the Z-Wave node using the specified command type and optional data.
        /// </summary>
        /// <remarks>This method does not wait for a response from the node.</remarks>
        /// <param name="commandType">The type of Z-Wave command to send, or null.</param>
        /// <param name="bytes">An optional array of bytes containing additional data to send with the command. May be null if no extra data is
        /// required.</param>
        public void SetCommand(Enum commandType = null, byte[] bytes = null)
        {
            // Response code 0 with no handler: nothing tracks a reply.
            ZwaveCommand command = new ZwaveCommand(this, commandType, ZwavePacketType.Set, bytes, 0, null);
            Node.Send(command);
        }

		//
		// IConvertSettings
		//

		public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
		{
			// Settings saved with Instance as an int are narrowed to byte so they match the byte
			// property; a value above 255 wraps.
			NodeSettingData siid = input.FirstOrDefault(x => x.Name == "Instance" && x.Value is int);
			if (siid != null)
				siid.Value = (byte)(int)siid.Value;

			return input;
		}

		public void ResetConfigured()
		{
			Configured = false;
			NoResponse = false;
		}
	}
}
