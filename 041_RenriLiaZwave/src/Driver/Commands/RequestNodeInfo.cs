/*
 * Asks one node for its node info. The answer arrives as an ApplicationControllerUpdate frame,
 * which ZwaveSerial routes using this item's Discovery and then uses to resume the item.
 */
using System.Threading.Tasks;
using BOSCommon;
using RenriLia.Zwave.Common;
using RenriLia.Zwave.Driver.Common;

namespace RenriLia.Zwave.Driver.Commands
{
    public class RequestNodeInfo : ZwaveQueueItemNode
    {
        public Procedures.Discovery Discovery;
        public sealed override byte Command { get { return (byte)MessageSerialType.RequestNodeInfo; } }

        public RequestNodeInfo(Node node, Procedures.Discovery discovery)
            : base(node)
        {
            Discovery = discovery;
            Data = CreateRequestBytes(Command, new[] { NodeId });
        }
        /// <summary>
        /// The direct reply is ignored and does not resume the item.
        /// </summary>
        public override Task CheckResponseAsync(byte[] data)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// On timeout the node is told, and Discovery, when set, gets a Process call, so the
        /// procedure is called either way, whether or not the node answers.
        /// </summary>
        public override async Task OnResponseTimeoutAsync()
        {
            await base.OnResponseTimeoutAsync();
            Node.OnRequestNodeInfoTimeout();
            if (Discovery != null)
            {
                Discovery.Process();    
            }
        }
    }
}
