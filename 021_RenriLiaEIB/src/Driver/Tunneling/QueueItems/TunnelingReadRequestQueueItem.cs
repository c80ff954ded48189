/*
 * Builds a KNX tunneling group read request. The constructor turns the address string into a group
 * address, builds the cEMI read frame, takes a sequence number from the driver and wraps it all
 * with the channel id into Data. If no ack arrives, OnAckTimeout resends once and then asks the
 * driver to reconnect.
 */
using RenriLia.EIB.Driver.Common;
using RenriLia.EIB.Driver.Tunneling.Structures;
using BOSCommon.Drivers.Common;
using System.Text;

namespace RenriLia.EIB.Driver.Tunneling.QueueItems
{
    public class TunnelingReadRequestQueueItem : QueueItemAckQuery
    {
        private KNXTunnelingDriver mKNXTunnelingDriver;

        public ushort Address { get; set; }
        public byte[] CEMIBytes;
        public byte SequenceNumber { get; set; }
        public int RetryCount { get; set; }

        public override double AckTimeout
        {
            get
            {
                return 3000.0;
            }
        }

        public TunnelingReadRequestQueueItem(KNXTunnelingDriver driver, string address)
        {
            ushort groupAddress = AddressHelper.StringToGroup(address);
            mKNXTunnelingDriver = driver;
            Name = "Read " + address;
            Address = groupAddress;
            RetryCount = 0;
            CEMIBytes = CEMIMessage.GetCEMIMessage(KNXMessageType.Read, groupAddress, null, false);
            // The sequence number and Data are built only here, and OnAckTimeout does not rebuild
            // them.
            SequenceNumber = mKNXTunnelingDriver.GetSequence();
            Data = new TunnelingRequest(mKNXTunnelingDriver.ChannelId, SequenceNumber, CEMIBytes).GetBytes();
        }

        public override void OnInit()
        {
            base.OnInit();
        }

        public override void OnAckTimeout()
        {
            // With RetryCount starting at 0, the first timeout raises it to 1 and resends. The
            // second timeout passes this item's text to Reconnect.
            if (RetryCount >= 1)
                mKNXTunnelingDriver.Reconnect(string.Format("Failed to send message: {0}.", this), 3000);
            else
            {
                ++RetryCount;
                Resend(0);
            }
        }
    }
}
