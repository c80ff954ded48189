using BOSCommon.Node.Common;

namespace BOSCommon.Drivers.Discovery
{
    /// <summary>
    /// Searches the network for devices of one kind; between <see cref="Connect"/> and
    /// <see cref="Disconnect"/> every device found is reported through Driver.OnDiscovery.
    /// </summary>
    public abstract class DiscoveryDriver
    {
        /// <summary>The device node that collects what is found (set by InitDiscovery).</summary>
        public NodeBaseDevice Driver { get; set; }

        /// <summary>Milliseconds a search runs before Disconnect.</summary>
        public virtual int WaitTime => 3000;

        /// <summary>Starts searching.</summary>
        public virtual void Connect()
        {
        }

        /// <summary>Stops searching.</summary>
        public virtual void Disconnect()
        {
        }
    }
}
