/*
 * Wraps a cEMI frame for the tunnelling queue, either built by CEMIMessage from a message type,
 * address and data, or passed in raw. The bytes are kept in CEMIBytes rather than Data, and one
 * timeout value serves as both the ack and the response timeout. After one failed resend the
 * driver is asked to reconnect.
 */
using System.Threading.Tasks;
using BOSCommon.Drivers.Common;
using RenriLia.EIB.Driver.Common;
using RenriLia.EIB.Driver.Tunneling.Structures;

namespace RenriLia.EIB.Driver.Tunneling.QueueItems
{
    public class TunnelingRequestQueueItem : QueueItemAckQuery
    {
        private int mRetryCount;
        private readonly KNXTunnelingDriver mKNXTunnelingDriver;

        public ushort Address { get; set; }
        public byte SequenceNumber { get; set; }

        public override double AckTimeout { get; }
        public override double ResponseTimeout { get; }

        public byte[] CEMIBytes { get; }

        public KNXMessageType MessageType { get; }
        public TunnelingRequestQueueItem(string name, KNXTunnelingDriver driver, KNXMessageType messageType, ushort address, byte[] data = null, bool shortData = false, double timeout = 3000)
        {
            Name = name;
            Address = address;
            // Starts at 0 and can be set afterwards through the public setter.
            SequenceNumber = 0;
            AckTimeout = timeout;
            ResponseTimeout = timeout;
            MessageType = messageType;

            CEMIBytes = CEMIMessage.GetCEMIMessage(messageType, address, data, shortData);

            mKNXTunnelingDriver = driver;
            mRetryCount = 0;
        }

        public TunnelingRequestQueueItem(string name, KNXTunnelingDriver driver, byte[] cemiBytes)
        {
            Name = name;
            mKNXTunnelingDriver = driver;
            CEMIBytes = cemiBytes;
            MessageType = KNXMessageType.Undefined;

            AckTimeout = 3000;
            ResponseTimeout = 3000;
        }

        public override async Task OnAckAsync()
        {
            // Raw-cEMI items, which the second constructor marks Undefined, get the base ack
            // handling; typed messages stop the ack timer and continue through ResumeAsync.
            if (MessageType == KNXMessageType.Undefined)
            {
                await base.OnAckAsync();
                return;
            }

            StopTimer();

            await ResumeAsync();
        }

        public override async Task OnAckTimeoutAsync()
        {
            // The second constructor leaves mRetryCount at its default 0, so both kinds get one
            // resend: the first timeout resends, the second reconnects.
            if (mRetryCount >= 1)
            {
                mKNXTunnelingDriver.Reconnect($"Failed to send message: {Name}.", 3000);
            }
            else
            {
                mRetryCount++;
                await ResendAsync();
            }
        }
    }
}
