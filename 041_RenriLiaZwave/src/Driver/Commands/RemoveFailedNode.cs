/*
 * Asks the controller to remove one failed node and reacts to the status byte at offset 5 of the
 * reply.
 */
using System.Threading.Tasks;
using RenriLia.Zwave.Driver.Common;

namespace RenriLia.Zwave.Driver.Commands
{
    public class RemoveFailedNode : ZwaveQueueItemNode
    {
        public sealed override byte Command { get { return (byte)MessageSerialType.RemoveFailedNodeId; } }

        public RemoveFailedNode(Node node)
            : base(node)
        {
            Data = CreateRequestBytes(Command, new[] { NodeId}, 1);
        }

        public override async Task CheckResponseAsync(byte[] data)
        {
            // Removed (1) makes the driver drop the node through RemoveReceived, which calls
            // Device.RemoveNode, before resuming. Ok (0) and NotRemoved (2) only resume, and any
            // other status returns without resuming.
            if ((byte)FailedNodeStatus.Removed == data[5])
            {
                ZwaveDriver.RemoveReceived(Node.NodeId);
                await ResumeAsync();
            }
            else if (data[5] == (byte)FailedNodeStatus.Ok || (byte)FailedNodeStatus.NotRemoved == data[5])
            {
                await ResumeAsync();
            }
        }

        public enum FailedNodeStatus
        {
            Ok = 0x00,          // Function completed OK
            Removed,            // Node has been removed
            NotRemoved          // Node not responding, Cannot remove!
        };
    }
}
