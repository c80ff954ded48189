/*
 * Queue entry for a read request that keeps the address string and raw bytes and sets its own
 * acknowledge and response timeouts.
 */
using BOSCommon.Drivers.Common;

namespace RenriLia.EIB.Driver.Serial
{
    public class KNXSerialReadItem : QueueItemAckQuery
    {

        public string Address;

        public override double AckTimeout => 5000;

        public override double ResponseTimeout => 3000;

        public KNXSerialReadItem(string address, byte[] data)
        {
            Address = address;
            Data = data;
        }
    }
}
