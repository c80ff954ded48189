/*
 * Named byte-data queue item whose acknowledgement timeout is always 3000.
 */
using BOSCommon.Drivers.Common;

namespace RenriLia.LGTV.Driver.Common
{
	class LGTVQueueItemAck : QueueItemAck
	{
		public override double AckTimeout { get { return 3000; } }

		public LGTVQueueItemAck(string name, byte[] data)
		{
			this.Name = name;
			this.Data = data;
		}
	}
}
