/*
 * Queue entry for one serial send that carries its message type and address string and waits for
 * an acknowledge.
 */
using BOSCommon.Drivers.Common;
using RenriLia.EIB.Driver.Common;
using System.Threading.Tasks;

namespace RenriLia.EIB.Driver.Serial
{
    public class KNXSerialQueueItem : QueueItemAck
    {
        public override double AckTimeout => 5000;

        public KNXMessageType Type { get; }

        public string Address { get; }

        public KNXSerialQueueItem(string name, KNXMessageType type, string address, byte[] message)
        {
            Name = name;
            Data = message;
            Type = type;
            Address = address;
        }

        /// <summary>
        /// Acknowledging the item named exactly "Monitor" marks the driver's connection as
        /// established before the base acknowledge handling runs.
        /// </summary>
        public override async Task OnAckAsync()
        {
            if (Name == "Monitor")
                Driver.ConnectionEstablished();
            await base.OnAckAsync();
        }
    }
}
