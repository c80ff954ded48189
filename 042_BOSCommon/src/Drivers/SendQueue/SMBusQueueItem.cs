using BOSCommon.Drivers.Common;

namespace BOSCommon.Drivers.SendQueue
{
    /// <summary>
    /// One SMBus (I2C) write to the bus device; when <see cref="RequireResponse"/> is set, one byte
    /// is read back into <see cref="Response"/> before OnSentAsync runs.
    /// </summary>
    public class SMBusQueueItem : QueueItem
    {
        /// <summary>Address on the bus behind the I2C device (e.g. a DALI short address).</summary>
        public byte Address { get; }

        public bool RequireResponse { get; }

        /// <summary>The byte read back, or 0 when none came.</summary>
        public byte Response { get; set; }

        /// <summary>Set by callers for items sent while discovering devices.</summary>
        public bool Discovery { get; set; }

        public SMBusQueueItem(string name, byte[] data, byte address, bool requireResponse)
            : base(name, data)
        {
            Address = address;
            RequireResponse = requireResponse;
        }
    }
}
