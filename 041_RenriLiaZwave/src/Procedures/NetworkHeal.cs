/*
 * Asks each known node, one at a time, to update its neighbors. Start copies Device.Nodes into a
 * list and calls Process. Each Process call sends the request for one node and passes this
 * procedure along, until the list is used up and the procedure finishes.
 */
using System.Collections.Generic;
using System.Linq;
using RenriLia.Zwave;
using RenriLia.Zwave.Common;

namespace RenriLia.Zwave.Procedures
{
    public class NetworkHeal : ProcedureBase
    {
        public override string ProcedureName
        {
            get
            {
                return "Network Heal";
            }
        }

        List<Node> mNodes;
        int mDiscoveryIndex;
        bool mRunning;


        public NetworkHeal(Zwave device) : base(device)
        {

        }
        public override void Start()
        {
            mRunning = true;
            mNodes = Device.Nodes.ToList();
            Process();
        }
        public override void Stop()
        {
            mRunning = false;
        }

        public void Process()
        {
            if (!mRunning)
                return;

            // The index is reset only when the walk ends, not in Start; with an empty node list
            // the first Process call finishes at once.
            if (mDiscoveryIndex < mNodes.Count)
            {
                var node = mNodes[mDiscoveryIndex];
                mDiscoveryIndex++;
                UpdateProcedureStatus("Processing node " + node.NodeId);
                node.RequestNodeNeighborUpdate(this);
            }
            else
            {
                mNodes = new List<Node>();
                mDiscoveryIndex = 0;
                mRunning = false;
                ProcedureFinished();
            }
        }

        public override void OnReceive(byte[] data) { }
    }
}
