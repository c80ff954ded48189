/*
 * Queues a group-data message from the KNX server to the TP-UART and keeps the matching standard
 * frame alongside it. When no acknowledgement arrives within the inherited five-second AckTimeout,
 * it first calls the driver's Confirm with this item and true, then runs the base timeout
 * handling.
 */
using System.Threading.Tasks;
using RenriLia.EIB.Driver.Common;
using RenriLia.Jigsaw.Drivers;

namespace RenriLia.EIB.Driver.TPUART
{
    public class TPUARTCemiQueueItem : TPUARTQueueItem
    {
        private readonly KNXTPUARTDriver _knxTpuartDriver;
        public byte[] KnxStandardFrame { get; }
        public TPUARTCemiQueueItem(KNXTPUARTDriver driver, ushort address, byte[] message, byte[] knxStandardFrame) : base("KNX Server to TP-UART", KNXMessageType.GROUP_DATA, address, message)
        {
            _knxTpuartDriver = driver;
            KnxStandardFrame = knxStandardFrame;
            
        }
        /// <summary>
        /// Called when acknoladge has not been received for this item.
        /// </summary>
        public override async Task OnAckTimeoutAsync()
        {
            _knxTpuartDriver.Confirm(this, true); 
            await base.OnAckTimeoutAsync();
        }
    }
}
