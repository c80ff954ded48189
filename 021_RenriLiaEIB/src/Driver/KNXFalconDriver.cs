/*
 * Connects a KNX device to the bus through the Falcon SDK, choosing connector parameters from the
 * device's connection type and its settings object, then listening for connection-state and
 * group-telegram events. Incoming telegrams are turned into KNXReturnData and handed to the
 * device. Outgoing writes and reads are put on the base-class queues as Falcon items, and
 * WriteItemAsync sends each one over the bus. State changes lead to ConnectionEstablished or
 * Reconnect. On USB, after connecting, the interface's individual and domain addresses are matched
 * to the device settings. mBus is assigned only in ConnectKnxAsync and is shared by every send,
 * receive and configuration path.
 */
using BOSCommon.Drivers.Common;
using BOSCommon.Helpers.Hardware;
using BOSCommon.Log.Data;
using BOSCommon.Node.Common;
using RenriLia.EIB.Common;
using RenriLia.EIB.Config;
using RenriLia.EIB.Driver.Common;
using RenriLia.EIB.Driver.Falcon.Settings;
using Knx.Falcon;
using Knx.Falcon.Configuration;
using Knx.Falcon.Discovery;
using Knx.Falcon.KnxnetIp;
using Knx.Falcon.Sdk;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace RenriLia.EIB.Driver
{
	public class KNXFalconDriver : DriverBase, IKNXDriver
    {
		/// <summary>
		/// mDevice supplies the configuration, the delays and the debug log; mBus is replaced on
		/// each connection attempt.
		/// </summary>
		private readonly KNX mDevice;
		private KnxBus mBus;

		/// <summary>
		/// Its runtime type must match mDevice.ConnectionType: IPTunneling, EIBLib, IPRouting, or a
		/// connection string for USB. A mismatch throws InvalidCastException inside
		/// ConnectKnxAsync, which is caught and passed to Reconnect.
		/// </summary>
		private readonly object mConnectionSettings;

		public override int WriteDelay => mDevice.SendingDelay;

		public override int ReadDelay => mDevice.ReadDelay;

		public KNXFalconDriver(KNX device, object settings) : base(device)
		{
			mDevice = device;
			mConnectionSettings = settings;
		}

        #region Connection

        /// <summary>
        /// The connection attempt is started but not awaited, so this returns at once. Success is
        /// reported later through ConnectionStateChanged, and failures through Reconnect in
        /// ConnectKnxAsync's catch.
        /// </summary>
        public override Task StartAsync()
        {
			ConnectKnxAsync();
            return Task.CompletedTask;
        }

        public override Task StopAsync()
        {
			// Handlers are detached before disposal, so no further Closed state from this bus
			// reaches ConnectionStateChanged and triggers Reconnect.
			if(mBus != null)
			{
				mBus.ConnectionStateChanged -= ConnectionStateChanged;
				mBus.GroupMessageReceived -= GroupMessageReceived;
				mBus.DisposeAsync();
			}
			return Task.CompletedTask;
        }

        private async Task ConnectKnxAsync()
		{
			try
			{
				ConnectorParameters connectorParameters = null;

				if (mDevice.ConnectionType == ConnectionTypes.IPTunneling)
				{
					var settings = (IPTunneling)mConnectionSettings;
					// Secure tunnelling is used only when both the authentication code and the
					// user password are non-blank. Each secret is wrapped in a SecurePassword
					// before it is hashed. If either is blank, a plain tunnelling connection is
					// built instead.
					if (!string.IsNullOrWhiteSpace(mDevice.AuthenticationCode) && !string.IsNullOrWhiteSpace(mDevice.UserPass))
						connectorParameters = new IpTunnelingConnectorParameters(settings.IPAddress, settings.Port, IpProtocol.Ipv4Udp, settings.NAT)
						{
							DeviceAuthenticationCodeHash = IpUnicastConnectorParameters.GetDeviceAuthenticationCodeHash(new NetworkCredential("", mDevice.AuthenticationCode).SecurePassword),
							UserPasswordHash = IpUnicastConnectorParameters.GetUserPasswordHash(new NetworkCredential("", mDevice.UserPass).SecurePassword)
						};
					else
						connectorParameters = new IpTunnelingConnectorParameters(settings.IPAddress, settings.Port, IpProtocol.Ipv4Udp, settings.NAT);
				}
				else if (mDevice.ConnectionType == ConnectionTypes.EIBLib)
				{
					var settings = (EIBLib)mConnectionSettings;
					// Convert.ToByte throws for a value outside 0–255. That exception lands in the
					// catch and leads to Reconnect.
					byte portNumber = Convert.ToByte(settings.COMPortNumber);
					connectorParameters = new EiblibConnectorParameters(settings.IPAddress,
						settings.ConfigPort,
						settings.ReadPort,
						settings.WritePort,
						portNumber,
						false);
				}
				else if (mDevice.ConnectionType == ConnectionTypes.IPRouting)
				{
					var settings = (IPRouting)mConnectionSettings;

					// A missing routing address only logs an error and returns, with no bus and no
					// Reconnect.
					if (string.IsNullOrWhiteSpace(settings.KNXAddress))
					{
						WriteError("KNX Address is not set");
						return;
					}

					IPAddress localEndpoint = null;
					// On Linux the local endpoint stays null when it is passed to the connector.
					if (!OS.Linux)
						localEndpoint = NetworkAddressHelper.GetPrimaryLocalIP();

					connectorParameters = new IpRoutingConnectorParameters(
						IPAddress.Parse(settings.IPAddress),
						IndividualAddress.Parse(settings.KNXAddress),
						localEndpoint)
					{ IpPort = settings.Port };
				}
				else if (mDevice.ConnectionType == ConnectionTypes.USB)
				{
					// The USB settings are a connection string, such as the one
					// DiscoverUSBDevicesAsync gets from ToConnectionString.
					connectorParameters = ConnectorParameters.FromConnectionString((string)mConnectionSettings);
				}
				// An unrecognised connection type leaves the parameters null, so no bus is
				// created.
				if (connectorParameters == null)
					return;

				mBus = new KnxBus(connectorParameters);
				// Handlers are attached before ConnectAsync so the change to Opened during
				// connecting is seen.
				mBus.ConnectionStateChanged += ConnectionStateChanged;
				mBus.GroupMessageReceived += GroupMessageReceived;
				await mBus.ConnectAsync();
				// Runs after connecting because it reads and writes mBus.InterfaceConfiguration.
				await SetUSBRFInterfaceConfigurationAsync();
			}
			catch (Exception ex)
			{
				// Any failure in building parameters, casting settings, connecting or configuring
				// USB ends here, with the full exception text.
				Reconnect(ex.ToString(), 60000);
			}

		}

		private void ConnectionStateChanged(object sender, EventArgs e)
		{
			// ConnectionEstablished is called only while the device is not yet marked connected,
			// so repeated Opened events do not report twice.
			if (mBus.ConnectionState == BusConnectionState.Opened)
			{
				if (!mDevice.Connected)
					ConnectionEstablished();
			}
			else if (mBus.ConnectionState == BusConnectionState.Closed)
			{
				WriteDebug(DebugLogSourceType.Receive, "Connection Closed");
                Reconnect("BusConnectionState.Closed", 60000);
            }
			else if (mBus.ConnectionState == BusConnectionState.Broken)
			{
				// On USB a Broken state is ignored, but Closed still reconnects for every
				// connection type.
				if (mDevice.ConnectionType == ConnectionTypes.USB)
					return;
				WriteDebug(DebugLogSourceType.Receive, "Connection Broken");
				Reconnect("BusConnectionState.Broken", 60000);
			}
        }

        #endregion Connection

        #region Incoming and outgoing data

		private void GroupMessageReceived(object sender, GroupEventArgs e)
		{
			KNXMessageType knxMessageType;
			// ValueRead maps to Read and ValueWrite to Write. Every other event type is treated as
			// Response.
			switch (e.EventType)
			{
				case GroupEventType.ValueRead:
					knxMessageType = KNXMessageType.Read;
					break;
				case GroupEventType.ValueWrite:
					knxMessageType = KNXMessageType.Write;
					break;
				default:
					knxMessageType = KNXMessageType.Response;
					break;
			}

			// Data holds the raw value bytes, or null when the telegram carries no value. For
			// example, bytes 1 and 0 are logged as "1, 0".
			KNXReturnData returnData = new KNXReturnData
			{
				Address = e.DestinationAddress.ToString(),
				MessageType = knxMessageType,
				Data = e.Value?.Value
			};

			string value = "null";
			DebugLogSourceType debugLogSourceType = DebugLogSourceType.Receive;
			if (returnData.Data != null)
				value = string.Join(", ", returnData.Data);

			// Log category follows message type: Write is logged as Send, Read as Info, and
			// Response stays Receive.
			if (knxMessageType == KNXMessageType.Write)
				debugLogSourceType = DebugLogSourceType.Send;
			else if (knxMessageType == KNXMessageType.Read)
				debugLogSourceType = DebugLogSourceType.Info;
			
			mDevice.WriteDebug(debugLogSourceType, $"Group {returnData.MessageType} {returnData.Address} (from {e.SourceAddress})", value);
			mDevice.OnDataReceived(returnData);
		}

        protected override async Task WriteItemAsync(QueueItem data, CancellationToken ct)
        {
			// The data point converts the value into a group value. A null result skips sending
			// without logging.
			if (data is Falcon.FalconWriteItem writeItem)
			{
				string value = "null";
				if (writeItem.Value != null)
					value = string.Join(", ", writeItem.Value);
				mDevice.WriteDebug(DebugLogSourceType.Send, "Group Write " + writeItem.DataPoint.Address, value);
				var groupvalue = writeItem.DataPoint.GetGroupValue(writeItem.Value);
				if (groupvalue is not null)
				{
					// DataChanged runs only after the write is awaited, with the value that was
					// sent.
					await mBus.WriteGroupValueAsync((GroupAddress)writeItem.DataPoint.Address, groupvalue, MessagePriority.Low, ct);
                    if (writeItem.Value != null)
                        writeItem.DataPoint.DataChanged(writeItem.Value);
                }
            }
			// Only the read request is sent here. The answer arrives later through
			// GroupMessageReceived as a Response.
			if (data is Falcon.FalconReadItem readItem)
			{
				mDevice.WriteDebug(DebugLogSourceType.Receive, "ReadValue", readItem.Address);
				await mBus.ReadGroupValueAsync((GroupAddress)readItem.Address, MessagePriority.Low, ct);
			}
        }

        public void Write(EIBDataPoint dataPoint, object value)
        {
			Enqueue(new Falcon.FalconWriteItem(dataPoint, value));
        }

        /// <summary>
        /// Read and Poll build the same read item. Read uses Enqueue and Poll uses EnqueueRead, so
        /// they differ only in which base-class queue takes the item.
        /// </summary>
        public void Read(EIBDataPoint eibDataPoint, string address) // Same as pool in falcon
        {
			Enqueue(new Falcon.FalconReadItem(address));
        }

        public void Poll(EIBDataPoint eibDataPoint, string address)
        {
			EnqueueRead(new Falcon.FalconReadItem(address));
        }

        /// <summary>
        /// Responses skip the queue and go straight to the bus. A null group value means nothing is
        /// sent.
        /// </summary>
        public void Response(EIBDataPoint dataPoint, object value)
        {
			var groupvalue = dataPoint.GetGroupValue(value);
			if(groupvalue is null)
				return;
			mBus.RespondGroupValueAsync((GroupAddress)dataPoint.Address, groupvalue);
        }
        #endregion Incoming and outgoing data

        #region USB
        private async Task SetUSBRFInterfaceConfigurationAsync()
		{
			// Runs only for USB with RF properties shown. A valid configured address that differs
			// from the interface's is written to it. A blank or unparsable setting is replaced by
			// the interface's current value and logged as an error. SetInterfaceConfigurationAsync
			// is called once, and only if something changed.
			if (mDevice.ConnectionType != ConnectionTypes.USB || !mDevice.ShowUSBRFProperties)
				return;

			var interfaceConfiguration = mBus.InterfaceConfiguration;
			bool update = false;

			if (!string.IsNullOrWhiteSpace(mDevice.USBIndividualAddress) && IndividualAddress.TryParse(mDevice.USBIndividualAddress, out var individualAddress))
			{
				if (interfaceConfiguration.IndividualAddress != individualAddress)
				{
					WriteDebug(DebugLogSourceType.Receive, "Individual address is different on bus interface. Current value: " + interfaceConfiguration.IndividualAddress + ", new value: " + individualAddress);
					interfaceConfiguration.IndividualAddress = individualAddress;
					update = true;
				}
			}
            else
            {
				mDevice.USBIndividualAddress = interfaceConfiguration.IndividualAddress.ToString();
				WriteError("USBIndividualAddress has an invalid value. It has now been set to " + mDevice.USBIndividualAddress + ".");
			}

			if (!string.IsNullOrWhiteSpace(mDevice.USBDomainAddress) && DomainAddress.TryParse(mDevice.USBDomainAddress, out var domainAddress))
			{
				if (interfaceConfiguration.DomainAddress != domainAddress)
				{
					WriteDebug(DebugLogSourceType.Receive, "Domain address is different on bus interface. Current value: " + interfaceConfiguration.DomainAddress + ", new value: " + domainAddress);
					interfaceConfiguration.DomainAddress = domainAddress;
					update = true;
				}
			}
            else
            {
				mDevice.USBDomainAddress = interfaceConfiguration.DomainAddress.ToString();
				WriteError("USBDomainAddress has an invalid value. It has now been set to " + mDevice.USBDomainAddress + ".");
			}

			if (update)
			{
				await mBus.SetInterfaceConfigurationAsync(interfaceConfiguration);
				WriteDebug(DebugLogSourceType.Receive, "New bus interface configuration applied.");
			}
		}

		public string FixUSB()
		{
			return Falcon.USBFix.ApplyFix();
		}

		public static async Task<List<USBDevice>> DiscoverUSBDevicesAsync()
		{
			// For RF interfaces the individual and domain addresses are read directly from the
			// device. Failures are swallowed, leaving empty strings. If the individual address is
			// read but the domain read fails, the individual address is kept.
			List<USBDevice> usbDevices = [];
			foreach(var usb in KnxBus.GetAttachedUsbDevices())
			{

				string individualAddress = string.Empty;
				string domainAddress = string.Empty;

				if (usb.MediumType == Knx.Falcon.KnxMediumType.Rf)
				{
                    try
                    {
                        var bia = await usb.ReadIndividualAddressAsync();
                        individualAddress = bia.ToString();
                        var bda = await usb.ReadDomainAddressAsync();
                        domainAddress = bda.ToString();
                    }
                    catch 
                    {
                    }
                }

                var str = usb.ToConnectionString();
				USBDevice device = new USBDevice(usb.DisplayName, str, usb.MediumType, individualAddress, domainAddress);
				usbDevices.Add(device);
			}
			return usbDevices;
		}
		#endregion

	}
}
