/*
 * Queue item holding raw bytes, derived from QueueItem rather than QueueItemAck.
 */
using BOSCommon.Drivers.Common;

namespace RenriLia.EIB.Driver.TPUART
{
	public class TPUARTNoAckQueueItem : QueueItem
	{
		public TPUARTNoAckQueueItem(string name, byte[] message = null)
		{
			Name = name;
			Data = message;
		}
	}
}
