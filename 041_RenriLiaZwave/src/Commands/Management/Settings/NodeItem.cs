/*
 * Pairs a node id with a channel, which defaults to 0.
 */
using System;

namespace RenriLia.Zwave.Commands.Management.Settings
{
    [Serializable]
    public class NodeItem
    {
        public int NodeId;
        public int Channel;

        public NodeItem(int nodeId, int channel = 0)
        {
            NodeId = nodeId;
            Channel = channel;
        }
    }
}
