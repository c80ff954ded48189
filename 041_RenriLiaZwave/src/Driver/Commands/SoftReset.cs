/*
 * Soft reset request with no payload and no response handling of its own.
 */
using RenriLia.Zwave.Driver.Common;

namespace RenriLia.Zwave.Driver.Commands
{
    public class SoftReset : ZwaveQueueItem
    {
        public sealed override byte Command { get { return (byte)MessageSerialType.SoftReset; } }

        public SoftReset()
        {
            Data = CreateRequestBytes(Command);
        }
    }
}
