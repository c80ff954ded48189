/*
 * Base queue item for TP-UART messages that wait for an acknowledgement, recording the KNX message
 * type and a 16-bit address. On acknowledgement, an item named exactly Reset first tells the
 * driver that the connection is established, then the base acknowledgement handling runs.
 */
using BOSCommon.Drivers.Common;
using RenriLia.EIB.Driver.Common;
using System.Threading.Tasks;

namespace RenriLia.EIB.Driver.TPUART
{
    public class TPUARTQueueItem : QueueItemAck
    {
        public override double AckTimeout
        {
            get
            {
                return 5000; // five seconds standard ack 
            }
        }
        public KNXMessageType Type { get; }
        public ushort Address { get; }

        public TPUARTQueueItem(string name, KNXMessageType type,  ushort address, byte[] message = null) : base()
        {
            Name = name;
            Data = message;
            Type = type;
            Address = address;
        }
        /// <summary>
        /// Called when acknoladge has been received for this item.
        /// </summary>
        public override async Task OnAckAsync()
        {
            // The match is on the name string alone, so any item created with the name "Reset"
            // triggers this, whatever its type or address.
            if (Name == "Reset")
            {
                Driver.ConnectionEstablished();
                
            }
            await base.OnAckAsync();
        }
    }
}
