/*
 * Mirrors one input on the parent device as a read-only boolean Value, fed from three sources.
 * These are a GetState query sent whenever the driver raises its connect event, state callbacks,
 * and sensornotify messages from a UDP multicast socket opened in OnStartAsync. Each path applies
 * InvertValue before setting Value. OnStopAsync unsubscribes and closes the socket, which ends the
 * receive loop.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Runtime.Serialization;

using BOSCommon;
using BOSCommon.Node.Object;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;

namespace RenriLia.GC100.Devices
{
    [NodeInfo(DisplayName = "Digital Input", Icon = "DigitalInput.svg", Info = "Reads digital input state.",
        Description = "Sensor Notifications should be enabled for the input.", Parents = "RenriLia.GC100.GC100, RenriLia.GC100")]
	[Serializable]
	public class DigitalInput : Common.GCDeviceBase
    {
        UdpClient mUDPClient;
		/// <summary>
		/// Multicast group joined to receive sensor notifications.
		/// </summary>
		const string McastGroup = "239.255.250.250";
        int mUDPPort;
        bool mInvertValue;
        bool mValue;

        public DigitalInput()
        {
        }

		public DigitalInput(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}
 
		protected override void OnCreate()
		{
			base.OnCreate();
			UDPPort = 9132;
            // Inversion is on by default, so a raw 1 is shown as false.
            InvertValue = true;
		}
        #region Settings
        [NodeSetting(DisplayName = "UDP Port", Description = "UDP port number for sensor notification. Only for iTach devices.")]
        public int UDPPort
        {
            get { return mUDPPort; }
            set { mUDPPort = value; OnPropertyChanged("UDPPort"); }
        }

		[NodeSetting(DisplayName = "Invert Value", Description = "Invert received value.")]
		public bool InvertValue
        {
            get { return mInvertValue; }
            set { mInvertValue = value; OnPropertyChanged("InvertValue"); }
        }
        #endregion Settings
        #region Values

        [NodeValue(DisplayName = "Value", Description = "Current object's value.", Template = "Label", ReadOnly = true)]
        public bool Value
        {
            get { return mValue; }
            protected set 
            {
                mValue = value;

                OnPropertyChanged("Value");
            }
        }

        #endregion Values

        protected override void OnInit()
        {
            base.OnInit();
            // Every ConnectEvent, reconnects included, triggers a fresh state query for this
            // module and relay.
            Driver.ConnectEvent += mHardwareInterface_DeviceConnected;
        }

        protected async override Task OnStartAsync()
        {
            await base.OnStartAsync();

            try
			{
                mUDPClient = new UdpClient();
                IPEndPoint localEp = new IPEndPoint(IPAddress.Any, UDPPort);
			
                // Address reuse lets more than one socket bind the same UDP port, for example
                // several inputs on the default 9132; it must be set before Bind.
                mUDPClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                mUDPClient.Client.Bind(localEp);
                // BOS_MULTICAST_ADDRESS (e.g. 127.0.0.1) picks the interface that joins, as the tests aim it at loopback.
                string local = Environment.GetEnvironmentVariable("BOS_MULTICAST_ADDRESS");
                if (string.IsNullOrEmpty(local))
                    mUDPClient.JoinMulticastGroup(IPAddress.Parse(McastGroup));
                else
                    mUDPClient.JoinMulticastGroup(IPAddress.Parse(McastGroup), IPAddress.Parse(local));

				// Starts the receive loop; ReceiveCallback re-arms it after every datagram.
				mUDPClient.BeginReceive(ReceiveCallback, null);
			}
			catch (Exception ex)
			{
				Host.Exception("Error setting sensor notification UPD socket.", ex);
			}
        }

        protected async override Task OnStopAsync()
        {
            await base.OnStopAsync();
            Driver.ConnectEvent -= mHardwareInterface_DeviceConnected;
            mUDPClient.Close();
		}

        private void mHardwareInterface_DeviceConnected()
		{
            Driver.SendCommand(new Driver.Commands.GetState(new Driver.Common.ConnectorAddress(Module, Relay), this));
        }

        public void OnGetState(bool value)
		{
			if (InvertValue)
                Value = !value;
			else
                Value = value;
		}

        public void OnStateChanged(bool value)
        {
			if (InvertValue)
                Value = !value;
			else
                Value = value;
        }

		private void ReceiveCallback(IAsyncResult ar)
		{
			try
			{
                // EndReceive overwrites this endpoint with the actual sender; the initial value
                // only supplies the ref argument.
                IPEndPoint from = new IPEndPoint(IPAddress.Parse(Driver.IP), UDPPort);
				byte[] b = mUDPClient.EndReceive(ar, ref from);
				string message = System.Text.Encoding.ASCII.GetString(b, 0, b.Length);
				// E.g. "sensornotify,3:2,1" with a trailing CR splits into sensornotify, 3:2 and 1
				// plus CR, giving module 3, relay 2 and value true before inversion.
				if (message.Contains("sensornotify,"))
				{
					// sensornotify,3:2,1
					string[] valueString = message.Split(',');
					if (valueString.Length >= 3)
					{
						// 3:2
						string[] addr = valueString[1].Split(':');

						// Addr
						int module;
						int relay;
						if (addr.Length >= 2 && int.TryParse(addr[0], out module) && int.TryParse(addr[1], out relay))
						{
							// Value
							bool value = (valueString[2] == "1\r");
							if (InvertValue)
								value = !value;

							// Messages for other inputs are ignored, and an unchanged value raises
							// no notification.
							if (module == Module && relay == Relay && Value != value)
								Value = value;
						}
					}
				}
			}
			catch (Exception)
			{
			}

			// Parse errors are swallowed above so that the next receive is still armed. Once the
			// socket is closed these calls throw, the exception is swallowed and the loop stops.
			try
			{
				mUDPClient.BeginReceive(ReceiveCallback, null);
			}
			catch (Exception)
			{
			}
		}
    }
}
