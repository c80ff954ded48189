/*
 * Asks the controller to replace one failed node, sending the node id as the only payload byte.
 */
using System.Threading.Tasks;
using RenriLia.Zwave.Driver.Common;

namespace RenriLia.Zwave.Driver.Commands
{
    public class ReplaceFailedNode : ZwaveQueueItemNode
    {
        public sealed override byte Command { get { return (byte)MessageSerialType.ReplaceFailedNode; } }

        public ReplaceFailedNode(Node node)
            : base(node)
        {
            Data = CreateRequestBytes(Command, new[] { NodeId}, 1);
        }
        public override async Task CheckResponseAsync(byte[] data)
        {
            // Only a Done status at offset 5 removes the node through the driver and resumes; any
            // other status returns without resuming.
            if ((byte)FailedNodeReplaceStatus.Done == data[5])
            {
                ZwaveDriver.RemoveReceived(NodeId);
                await ResumeAsync();
            }

        }
    }
}
