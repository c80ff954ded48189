/*
 * Device node for a Samsung TV. It holds the address, MAC and connection-type settings, builds the
 * matching TCP or WebSocket driver at init, and exposes Power and a Send Key function. The drivers
 * report power back through UpdatePower. Setting Power to true sends Wake-on-LAN to the MAC and
 * reconnects, while setting it to false sends KEY_POWEROFF. Discovery fills in Address and MAC,
 * enables the node and restarts it so the driver is rebuilt.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Drivers.Helpers;
using BOSCommon.Drivers.Common;
using RenriLia.SamsungTV.Common;
using RenriLia.SamsungTV.Driver;
using RenriLia.SamsungTV.Driver.Common;
using BOSCommon.Drivers.Discovery;
using BOSCommon.Drivers.Exceptions;
using BOSCommon.Node.Common;
using System.Threading.Tasks;
using BOSCommon.Node.Attributes;

namespace RenriLia.SamsungTV
{
	[Serializable]
    [NodeInfo(DisplayName = "Samsung TV", Icon = "SamsungLogo.svg", Info = "Samsung TV Driver", Parents = "DorroFen.Devices, DorroFen", DefaultTemplate = "SamsungTV")]
    public class SamsungTV : NodeBaseDeviceDemo
    {
	    private ISamsungDriver mDriver;
        private bool mPower;
        private ConnectionTypes connectionType;
        private string address;
        private string macAddress;

        public override IDriver Driver => mDriver;

        /// <summary>
        /// Fixed name that is sent, Base64-encoded, in the TCP authentication payload.
        /// </summary>
        public string Name { get; } = "bOS";

        public enum ConnectionTypes
        {
            TCP,
            WebSocket
        }

        public SamsungTV()
        {
        }

        public SamsungTV(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        [NodeSetting(DisplayName = "Connection Type", Description = "TCP: For older Samsung TVs (pre-2016). Websocket: Most of the modern Tizen-OS TVs.")]
        public ConnectionTypes ConnectionType
        {
            get => connectionType;
            set
            {
                connectionType = value;
                OnPropertyChanged(nameof(ConnectionType));
            }
        }

        [NodeSetting(DisplayName = "Address", Description = "IP Address.")]
        public string Address
        {
            get => address;
            set
            {
	            address = value;
	            // Url is built from Address, so its change is raised as well.
	            OnPropertyChanged(nameof(Url));
	            OnPropertyChanged(nameof(Address));
            }
        }

        public int TCPPort => 55000;

        /// <summary>
        /// Fixed WebSocket port 8001 with a constant name query. The WebSocket driver receives this
        /// value when it is constructed in OnInit, so a later Address change needs a reinit to take
        /// effect.
        /// </summary>
        public string Url => $"ws://{Address}:8001/api/v2/channels/samsung.remote.control?name=Ym9z";

        [NodeSetting(DisplayName = "MAC Address")]
        public string MACAddress
        {
            get => macAddress;
            set
            {
                macAddress = value;
                OnPropertyChanged(nameof(MACAddress));
            }
        }

        [NodeValue(DisplayName = "Power", Description = "")]
        public bool Power
        {
            get => mPower;
            set
            {
                // With setter actions off, the value is stored directly. Otherwise the setter acts
                // on the TV and leaves mPower for UpdatePower to set.
                if (!PropertiesSetterActionEnabled)
                {
                    mPower = value;
                    OnPropertyChanged(nameof(Power));
                }
                else
                {
                    if (value)
                    {
                        PowerOn();
                    }
                    else
                    {
                        // Power off goes through SendKey, so it throws NotConnectedException while
                        // the driver is not connected.
                        SendKey(Keycode.KEY_POWEROFF);
                    }
                }
            }
        }

        [NodeFunction(DisplayName = "Send Key")]
        public void SendKey(Keycode keycode)
        {
            if (!Connected)
            {
                throw new NotConnectedException(Host.Path, "[DeviceNotConnected]");
            }
            mDriver.SendKey(keycode);
        }

        protected override void OnInit()
        {
            base.OnInit();
            
            // ConnectionType is read only here, so changing it takes effect only after the node
            // reinitializes.
            if (ConnectionType == ConnectionTypes.TCP)
            {
                mDriver = new SamsungTVTCPDriver(this);
            }
            else
            {
                mDriver = new SamsungTVWebSocketDriver(this);
            }
            
            InitDiscovery(new SamsungTVDiscovery());
        }

        #region Helpers

        /// <summary>
        /// The MAC address is looked up from the found address (in the ARP table). Enabling the node and restarting it then builds the driver against the new
        /// address.
        /// </summary>
        public override void DiscoveryComplete(DiscoveryData data)
        {
	        Address = data.Address;
            MACAddress = ArpHelper.GetMacAddress(Address);
	        Enabled = true;
	        Host.BeginRestart();
        }

        public void UpdatePower(bool power)
        {
            // Notifies only on an actual change, so repeated reports of the same state, such as
            // each connect message, raise no extra property events.
            if (mPower != power)
            {
                mPower = power;
                Host.ForcePropertyChange(nameof(Power));
            }
        }

        private void PowerOn()
        {
            WakeUpOnLan.WakeUp(Host, MACAddress);
            // Not awaited: PowerOn returns at once while the reconnect runs in the background.
            ReconnectAsync();
        }

        private async Task ReconnectAsync()
        {
	        // Waits 3 seconds after the wake packet before dropping and reopening the connection.
	        await Task.Delay(3000);
	        await DisconnectAsync();
	        await ConnectAsync();
        }

        #endregion
    }
}
