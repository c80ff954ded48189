/*
 * Asks whether one node is marked failed and reports the answer through the delegate given at
 * construction.
 */
using System.Threading.Tasks;
using RenriLia.Zwave.Driver.Common;

namespace RenriLia.Zwave.Driver.Commands
{
    public class IsFailedNode : ZwaveQueueItemNode
    {
        private readonly IsFailedNodeResponseDelegate mResp;

        public sealed override byte Command { get { return (byte)MessageSerialType.IsFailedNode; } }

        public IsFailedNode(Node node, IsFailedNodeResponseDelegate response)
            :base(node)
        {
            mResp = response;
            Data = CreateRequestBytes(Command, new[] {NodeId});
        }
        public override async Task CheckResponseAsync(byte[] data)
        {
            // Any non-zero byte at offset 4 counts as failed. With no delegate the answer is
            // dropped, but the item still resumes.
            mResp?.Invoke(data[4]>0);
            await ResumeAsync();
        }
    }
}
