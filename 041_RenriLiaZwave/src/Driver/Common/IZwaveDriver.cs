/*
 * Extends IDriver with the Z-Wave controller contract: it holds the Zwave device, sends and polls
 * ZwaveCommand packets, writes debug data and updates status. It also exposes controller
 * operations such as resets, node lists, node info, neighbor and routing updates, failed-node
 * handling, adding and removing nodes, learn mode and controller change. Several of these take a
 * Discovery or NetworkHeal procedure or a callback along with the node.
 */
using BOSCommon.Drivers.Common;
using BOSCommon.Log.Data;
using RenriLia.Zwave.Common;
using RenriLia.Zwave.Driver.Commands;
using RenriLia.Zwave.Procedures;

namespace RenriLia.Zwave.Driver.Common
{
    public interface IZwaveDriver : IDriver
    {
        Zwave Device { get; set; }

        void WriteDebug(DebugLogSourceType info, string neighborUpdateStarted, byte[] data);
        Task UpdateStatusAsync(ZwaveStatus zwaveStatus);
        void Send(ZwaveCommand packet);
        void Poll(ZwaveCommand packet);

        void HardReset();
        void SoftReset();
        void RequestNetWorkUpdate();
        void GetControllerCapabilities();
        void NodeList(NodeListDelegate onNodeList);
        void RequestNodeInfo(Node node, Discovery discovery);

        void GetNodeProtocolInfo(Node node, byte[] classes, Discovery procedure);

        void RequestNodeNeighborUpdate(Node node, NetworkHeal heal);
        void GetRoutingInfo(Node node, NetworkHeal heal);
        /// <summary>
        /// Returns nothing; the answer comes back as a bool through the given delegate.
        /// </summary>
        void IsFailedNode(Node node, IsFailedNodeResponseDelegate onIsFailedNode);
        void RemoveFailedNode(Node node);
        void ReplaceFailedNode(Node node);
        void AddNodeToNetwork(bool start);
        void RemoveNodeFromNetwork(bool start);
        void RemoveReceived(byte nodeId);
        void SetLearnMode(bool start);
        void ControllerChange(bool start);
    }
}
