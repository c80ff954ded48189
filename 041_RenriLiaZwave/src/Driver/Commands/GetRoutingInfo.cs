/*
 * Requests routing info for one node by sending its id followed by two zero bytes. It hands the
 * whole reply to Node.OnRoutingInfoReceived along with the NetworkHeal it was created for, then
 * resumes.
 */
using System.Threading.Tasks;
using RenriLia.Zwave.Driver.Common;
using RenriLia.Zwave.Procedures;

namespace RenriLia.Zwave.Driver.Commands
{
    public class GetRoutingInfo : ZwaveQueueItemNode
    {
        private readonly NetworkHeal mHeal;

        public sealed override byte Command { get { return (byte)MessageSerialType.GetRoutingInfo; } }

        public GetRoutingInfo(Node node, NetworkHeal heal)
            : base(node)
        {
            mHeal = heal;
            Data = CreateRequestBytes(Command, new byte[] { NodeId, 0x00, 0x00 });
        }

        public override async Task CheckResponseAsync(byte[] data)
        {
            Node.OnRoutingInfoReceived(data, mHeal);
            await ResumeAsync();
        }
    }
}
