/*
 * Dispatches events pushed by the Matter server by name, converting each event's Data into a model
 * with To<T> and passing it to the matching IBOSMatterServer call. Node and endpoint changes,
 * attribute updates, cluster events, server info, topology and shutdown all end in server calls,
 * while Thread diagnostics only produce a log line. Attribute updates and node events whose
 * cluster id is not a declared ClusterId value are dropped without logging. An unknown event name
 * throws.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Log.Common;
using BOSCommon.Log.Data;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace RenriLia.Matter.Driver.ResultHandlers
{
    public class EventResultHandler
    {
        private readonly IBOSMatterServer _bosMatterServer;

        public EventResultHandler(IBOSMatterServer bosMatterServer)
        {
            _bosMatterServer = bosMatterServer;
        }

        /// <summary>
        /// The switch keys on the event name alone; each handler receives only the event's Data
        /// token and interprets its shape itself.
        /// </summary>
        public void HandleEvent(EventMessage eventMessage)
        {
            switch (eventMessage.Event)
            {
                case "server_info_updated":
                    HandleServerInfoUpdated(eventMessage.Data);
                    break;

                case "node_added":
                    HandleNodeAdded(eventMessage.Data);
                    break;

                case "node_updated":
                    HandleNodeUpdated(eventMessage.Data);
                    break;

                case "node_removed":
                    HandleNodeRemoved(eventMessage.Data);
                    break;

                case "node_event":
                    HandleNodeEvent(eventMessage.Data);
                    break;

                case "attribute_updated":
                    HandleAttributeUpdated(eventMessage.Data);
                    break;

                case "server_shutdown":
                    HandleServerShutdown(eventMessage.Data);
                    break;

                case "endpoint_added":
                    HandleEndpointAdded(eventMessage.Data);
                    break;

                case "endpoint_removed":
                    HandleEndpointRemoved(eventMessage.Data);
                    break;

                case "thread_diagnostics_updated":
                    HandleThreadDiagnosticsUpdated(eventMessage.Data);
                    break;

                case "network_topology_updated":
                    HandleNetworkTopologyUpdated(eventMessage.Data);
                    break;

                default:
                    throw new MatterUnknownEventException($"Received unhandled event message for {eventMessage.Event} event.");
            }
        }

        private void HandleServerInfoUpdated(JToken data)
        {
            var updatedServerInfoMessage = data.To<ServerInfoMessage>();
            _bosMatterServer.SetServerInfo(updatedServerInfoMessage);
        }

        /// <summary>
        /// The payload is ignored; the shutdown is logged at Info before ServerDisconnected is
        /// called.
        /// </summary>
        private void HandleServerShutdown(JToken data)
        {
            _bosMatterServer.LogDeviceMessage(MessageType.Info, "Matter Driver", "Matter controller shut down.");
            _bosMatterServer.ServerDisconnected();
        }

        /// <summary>
        /// The endpoint is not added from the event itself: only the node id is used, to request
        /// the whole node again through GetNode.
        /// </summary>
        private void HandleEndpointAdded(JToken data)
        {
            var endpointData = data.To<EndpointAddedData>();
            _bosMatterServer.GetNode(endpointData.NodeId);
        }

        private void HandleEndpointRemoved(JToken data)
        {
            var endpointData = data.To<EndpointRemovedData>();
            _bosMatterServer.RemoveBosMatterEndpoint(endpointData.NodeId, endpointData.EndpointId);
        }

        /// <summary>
        /// The data is a three-element array of node id, an "endpoint/cluster/attribute" path and
        /// the new value; a path of "1/6/0" gives endpoint 1, cluster 6, attribute 0. The path is
        /// parsed before the cluster check, so a malformed path throws even for an unknown cluster.
        /// </summary>
        private void HandleAttributeUpdated(JToken data)
        {
            var jArray = (JArray)data;
            var nodeId = (ulong)jArray[0]!;
            var attributePath = ((string)jArray[1]!)?.Split("/") ?? [];
            var endpointId = ushort.Parse(attributePath[0]);
            var clusterId = uint.Parse(attributePath[1]);
            var attributeId = uint.Parse(attributePath[2]);

            if (!IsKnownCluster(clusterId))
            {
                return;
            }

            // The value is converted only after the cluster filter passes, so values from skipped
            // clusters are never deserialized.
            var attributeValue = jArray[2]!.To<object>();

            _bosMatterServer.UpdateNodeAttribute(nodeId, endpointId, clusterId, attributeId, attributeValue);
        }

        private void HandleNodeEvent(JToken data)
        {
            var nodeEvent = data.To<NodeEventMessage>();
            if (!IsKnownCluster(nodeEvent.ClusterId))
            {
                return;
            }

            _bosMatterServer.HandleClusterEvent(nodeEvent);
        }

        /// <summary>
        /// True only for ids declared in ClusterId, so clusters the driver has no model for never
        /// reach the server.
        /// </summary>
        private static bool IsKnownCluster(uint clusterId) => Enum.IsDefined(typeof(ClusterId), clusterId);

        private void HandleNodeAdded(JToken data)
        {
            var nodeData = data.To<MatterNodeData>();
            _bosMatterServer.AddMatterNode(nodeData);
        }

        /// <summary>
        /// The BOS node is looked up by the event's node id and passed with the new data; the !
        /// only silences the compiler's null warning and adds no check.
        /// </summary>
        private void HandleNodeUpdated(JToken data)
        {
            var nodeData = data.To<MatterNodeData>();
            var bosNode = _bosMatterServer.GetBosNode(nodeData.NodeId);
            _bosMatterServer.UpdateMatterNode(bosNode!, nodeData);
        }

        private void HandleNodeRemoved(JToken data)
        {
            // This event's payload is a bare node id rather than an object.
            var nodeId = data.Value<ulong>();
            _bosMatterServer.RemoveBosMatterNode(nodeId);
        }

        private void HandleThreadDiagnosticsUpdated(JToken data)
        {
            var diagnostics = data.To<ThreadDiagnosticsData>();
            _bosMatterServer.LogDeviceMessage(MessageType.Info, "Matter Driver", $"Thread diagnostics updated for network '{diagnostics.NetworkName}'.");
        }

        private void HandleNetworkTopologyUpdated(JToken data)
        {
            var topology = data.To<NetworkTopologyData>();
            _bosMatterServer.SetNetworkTopology(topology);
            // The counts come from the stored topology, for example 3 nodes and 2 connections log
            // "3 node(s), 2 link(s)".
            _bosMatterServer.LogDebugMessage(DebugLogSourceType.Matter, "Network topology updated.", $"{topology.Nodes.Count} node(s), {topology.Connections.Count} link(s)");
        }
    }
}
