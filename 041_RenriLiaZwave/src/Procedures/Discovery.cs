/*
 * Walks the controller's node list one node at a time. Start raises the running flag and asks the
 * driver for the ids, and OnNodeList stores them and makes the first Process call. Each Process
 * call starts discovery on one node and passes this procedure along, so Process must be called
 * again to reach the next node; past the end it clears state and reports the procedure finished.
 */
using System.Collections.Generic;
using RenriLia.Zwave;
using RenriLia.Zwave.Common;

namespace RenriLia.Zwave.Procedures
{
    public class Discovery : ProcedureBase
    {
        public override string ProcedureName
        {
            get
            {
                return "Discovery";
            }
        }

        int mDiscoveryIndex;
        bool mDiscovery;
        List<byte> mNodeIds = new List<byte>();

        public Discovery(Zwave device) : base(device)
        {

        }
        public override void Start()
        {
            mDiscovery = true;
            Driver.NodeList(OnNodeList);
        }
        private void OnNodeList(List<byte> nodes)
        {
            mNodeIds = nodes;
            mDiscoveryIndex = 0;
            Process();
        }
        public override void Stop()
        {
            // Only clears the flag, so a later Process call returns early and ProcedureFinished is
            // not called from here.
            mDiscovery = false;
        }

        public void Process()
        {
            if (!mDiscovery)
                return;

            if (mDiscoveryIndex < mNodeIds.Count)
            {
                var nodeId = mNodeIds[mDiscoveryIndex];
                UpdateProcedureStatus("Processing node " + nodeId);
                Device.FindOrCreateNode(nodeId).StartDiscovery(this);
                mDiscoveryIndex++;
            }
            else
            {
                mNodeIds = new List<byte>();
                mDiscoveryIndex = 0;
                mDiscovery = false;
                ProcedureFinished();
            }
        }

        public override void OnReceive(byte[] data) { }
    }
}
