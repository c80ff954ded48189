/*
 * Base class for queue items aimed at a single Node: it reports sending and ACK timeouts to that
 * node before the inherited queue handling runs, and it exposes the node's id.
 */
using BOSCommon.Drivers.Common;
using RenriLia.Zwave.Common;
using System.Threading.Tasks;

namespace RenriLia.Zwave.Driver.Common
{
    public abstract class ZwaveQueueItemNode : ZwaveQueueItem
    {
        #region Variables

        public Node Node;
        public byte NodeId => Node.NodeId;

        #endregion Variables

        protected ZwaveQueueItemNode(Node node)
        {
            Node = node;
        }

        #region  Methods

        public override async Task OnSentAsync()
        {
            Node.PacketSending(this);
            await base.OnSentAsync();
        }

        public override async Task OnAckTimeoutAsync()
        {
            Node.PacketSendingError(this);
            await base.OnAckTimeoutAsync();
        }

        #endregion Methods
    }
}
