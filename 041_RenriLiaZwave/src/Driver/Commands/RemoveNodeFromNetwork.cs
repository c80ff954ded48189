/*
 * Queued request that starts or stops removing nodes, using a CommandMode.StartAnyOptions or
 * CommandMode.Stop payload. It passes 3 as the third CreateRequestBytes argument, where
 * AddNodeToNetwork passes 1.
 */
using RenriLia.Zwave.Driver.Common;

namespace RenriLia.Zwave.Driver.Commands
{
    public class RemoveNodeFromNetwork : ZwaveQueueItem
    {
        public override byte Command { get { return (byte)MessageSerialType.RemoveNodeFromNetwork; } }

        public RemoveNodeFromNetwork(bool start)
            :base()
        {
            Data = start ? StartData() : StopData();

        }

        public byte[] StartData()
        {
            return CreateRequestBytes(Command, new[] { (byte)CommandMode.StartAnyOptions }, 3);
        }
        public byte[] StopData()
        {
            return CreateRequestBytes(Command, new[] { (byte)CommandMode.Stop }, 3);
        }
    }
}
