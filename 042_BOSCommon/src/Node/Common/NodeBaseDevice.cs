using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BOSCommon.Drivers.Common;
using BOSCommon.Drivers.Discovery;
using BOSCommon.Log.Data;
using BOSCommon.Node.Attributes;

namespace BOSCommon.Node.Common
{
    /// <summary>
    /// Node of a device reached through a driver: the driver is connected when the node starts and
    /// disconnected when it stops, and <see cref="Connected"/> follows what the driver reports.
    /// </summary>
    [Serializable]
    public abstract class NodeBaseDevice : NodeBase
    {
        [NonSerialized]
        private DiscoveryDriver mDiscovery;

        [NonSerialized]
        private List<DiscoveryData> mDiscovered;

        private bool mConnected;

        private bool mEnabled;

        [NonSerialized]
        private Task mConnecting;

        /// <summary>A driver's report that it connected to the device.</summary>
        public delegate void ConnectedDelegate();

        /// <summary>Raised each time the device connects (children re-read their state then).</summary>
        [field: NonSerialized]
        public event ConnectedDelegate ConnectEvent;

        protected NodeBaseDevice()
        {
        }

        protected NodeBaseDevice(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>The driver of the device; null until OnInit has built it.</summary>
        public abstract IDriver Driver { get; }

        [NodeValue(DisplayName = "Connected", Description = "Connection state of the device.", Template = "Label", ReadOnly = true, PersistToDatabase = false)]
        public bool Connected
        {
            get => mConnected;
            protected set
            {
                mConnected = value;
                OnPropertyChanged(nameof(Connected));
            }
        }

        [NodeSetting(DisplayName = "Enabled", Description = "The device is connected while the node runs.")]
        public bool Enabled
        {
            get => mEnabled;
            set
            {
                mEnabled = value;
                OnPropertyChanged(nameof(Enabled));
            }
        }

        /// <summary>True when the node starts its driver (see NodeBaseDeviceDemo).</summary>
        protected virtual bool ConnectOnStart => Enabled;

        protected override void OnCreate()
        {
            base.OnCreate();
            Enabled = true;
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            if (ConnectOnStart)
            {
                // Connecting may wait for a timeout; the rest of the tree starts meanwhile.
                mConnecting = Task.Run(ConnectAsync);
            }
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            // A connect still under way finishes first, so it cannot reopen the driver afterwards.
            var connecting = mConnecting;
            mConnecting = null;
            if (connecting != null)
            {
                await connecting;
            }

            await DisconnectAsync();
        }

        /// <summary>Connects the driver.</summary>
        public async Task ConnectAsync()
        {
            var driver = Driver;
            if (driver == null)
            {
                return;
            }

            try
            {
                await driver.ConnectAsync();
            }
            catch (Exception ex)
            {
                DeviceException("[ErrorConnecting]", ex);
            }
        }

        /// <summary>Disconnects the driver.</summary>
        public async Task DisconnectAsync()
        {
            var driver = Driver;
            if (driver == null)
            {
                return;
            }

            try
            {
                await driver.DisconnectAsync();
            }
            catch (Exception ex)
            {
                DeviceException("[ErrorDisconnecting]", ex);
            }
        }

        /// <summary>Called by the driver when the device answers.</summary>
        public void ConnectionEstablished()
        {
            if (Connected)
            {
                return;
            }

            Connected = true;
            // Device errors are reported again once per connection.
            LogDeviceExceptions(true);
            WriteDebug(DebugLogSourceType.Device, "[DeviceConnected]");
            ConnectEvent?.Invoke();
        }

        /// <summary>Called by the driver when the connection is gone.</summary>
        public void ConnectionDropped()
        {
            if (!Connected)
            {
                return;
            }

            Connected = false;
            WriteDebug(DebugLogSourceType.Device, "[DeviceDisconnected]");
        }

        /// <summary>Writes a device error to the debug log only.</summary>
        public void DebugException(string text, Exception exception = null)
        {
            WriteDebug(DebugLogSourceType.Exception, exception == null ? text : text + ": " + exception.Message);
        }

        #region Discovery

        /// <summary>Sets the driver that searches for devices of this kind.</summary>
        public void InitDiscovery(DiscoveryDriver discovery)
        {
            mDiscovery = discovery;
            discovery.Driver = this;
        }

        /// <summary>
        /// Runs the discovery driver for its wait time and returns the devices found.
        /// </summary>
        public async Task<List<DiscoveryData>> DiscoverAsync()
        {
            var discovery = mDiscovery;
            mDiscovered = new List<DiscoveryData>();
            if (discovery == null)
            {
                return mDiscovered;
            }

            discovery.Connect();
            try
            {
                await Task.Delay(discovery.WaitTime);
            }
            finally
            {
                discovery.Disconnect();
            }

            lock (mDiscovered)
            {
                return new List<DiscoveryData>(mDiscovered);
            }
        }

        /// <summary>Called by the discovery driver for each device found.</summary>
        public void OnDiscovery(DiscoveryData data)
        {
            var list = mDiscovered;
            if (list == null)
            {
                return;
            }

            lock (list)
            {
                if (!list.Exists(x => x.Address == data.Address && x.GetType() == data.GetType()))
                {
                    list.Add(data);
                }
            }
        }

        /// <summary>The user picked a found device; nodes take its address.</summary>
        public virtual void DiscoveryComplete(DiscoveryData data)
        {
        }

        #endregion
    }
}
