/*
 * Reset-to-default request with no payload and 1 as the third argument. ZwaveSerial.HardReset
 * enqueues it.
 */
using RenriLia.Zwave.Driver.Common;

namespace RenriLia.Zwave.Driver.Commands
{
    public class SetDefault : ZwaveQueueItem
    {
        public sealed override byte Command { get { return (byte)MessageSerialType.SetDefault; } }

        public SetDefault()
        {
            Data = CreateRequestBytes(Command, null, 1);
        }
    }
}
