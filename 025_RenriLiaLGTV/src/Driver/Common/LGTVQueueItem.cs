/*
 * Builds a queue item from a name and raw byte data.
 */
using BOSCommon.Drivers.Common;

namespace RenriLia.LGTV.Driver.Common
{
	class LGTVQueueItem : QueueItem
	{
		public LGTVQueueItem(string name, byte[] data)
		{
			this.Name = name;
			this.Data = data;
		}
	}
}
