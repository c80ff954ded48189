/*
 * Turns each success reply from the Matter server into changes on the shared server object alg,
 * choosing the reaction by the command string of the request that the reply answers. HandleMessage
 * first screens out replies whose result is an array led by an object with a non-Success Status
 * and logs them as warnings. It then switches on the command name to a handler. Handlers read ids
 * back from the original CommandMessage, such as node_id, turn the result token into model types,
 * and pass them to alg for node, cluster, ICD, topology or server-info updates. Full node lists go
 * through UpdateOrAddMatterNode per node before absent nodes are pruned, and unknown commands
 * throw MatterUnknownSuccessResultException.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Log.Common;
using BOSCommon.Log.Data;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using MessageType = BOSCommon.Log.Common.MessageType;

namespace RenriLia.Matter.Driver.ResultHandlers
{
    /// <summary>
    /// Keeps no state of its own beyond the alg reference, so every effect of a reply lands on alg
    /// or on the node and cluster objects it returns.
    /// </summary>
    public class SuccessResultHandler
    {
        /// <summary>
        /// Set once in the constructor and read by every handler. It holds flags such as
        /// ThreadCredentialsSet and data such as VendorNames and FabricLabel that these handlers
        /// overwrite.
        /// </summary>
        private IBOSMatterServer alg;

        public SuccessResultHandler(IBOSMatterServer bosMatterServer)
        {
            alg = bosMatterServer;
        }

        /// <summary>
        /// requestedCommand must be the request this reply answers. Its Command picks the handler,
        /// and its arguments supply the node, endpoint and cluster ids, which the handlers read
        /// from the request rather than from the reply.
        /// </summary>
        public void HandleMessage(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            // The error screen runs before dispatch, so an error-status reply never reaches any
            // handler, whatever the command. For example, a result that is an array whose first
            // element is an object with a Status other than StatusCode.Success logs one warning
            // and returns.
            if (IsErrorSuccessResponse(successMessage.Result, out int? statusCode))
            {
                // statusCode is non-null here because IsErrorSuccessResponse returns true only
                // after setting it. The byte and StatusCode casts print the enum name where one
                // exists.
                alg.LogDeviceMessage(MessageType.Warning, "Matter Driver", $"Received error status code: {(Common.StatusCode)(byte)statusCode!.Value} for command (Id: {requestedCommand.MessageId}, Command: {requestedCommand.Command}).");
                return;
            }

            // Command names are matched exactly and case-sensitively.
            switch (requestedCommand.Command)
            {
                case "discover":
                    HandleDiscoverCommissionableNodes(successMessage);
                    break;
                case "get_nodes":
                    HandleGetNodes(successMessage);
                    break;
                case "get_node":
                    HandleGetNode(successMessage);
                    break;
                case "commission_with_code":
                    HandleCommissionWithCode(successMessage, requestedCommand);
                    break;
                case "commission_on_network":
                    HandleCommissionOnNetwork(successMessage, requestedCommand);
                    break;
                case "start_listening":
                    HandleGetNodes(successMessage); //start_listening returns all known nodes
                    break;
                case "set_thread_dataset":
                    // These two replies carry nothing to read, so success alone sets the flag on
                    // alg.
                    alg.ThreadCredentialsSet = true;
                    break;
                case "set_wifi_credentials":
                    alg.WifiCredentialsSet = true;
                    break;
                case "device_command":
                    HandleDeviceCommand(successMessage, requestedCommand);
                    break;
                case "get_node_ip_addresses":
                    HandleGetNodeIpAddresses(successMessage, requestedCommand);
                    break;
                case "check_node_update":
                    HandleGetAvailableSoftwareVersions(successMessage, requestedCommand);
                    break;
                case "read_attribute":
                    HandleReadAttribute(successMessage, requestedCommand);
                    break;
                case "write_attribute":
                    HandleWriteAttribute(successMessage, requestedCommand);
                    break;
                case "set_default_fabric_label":
                    HandleSetDefaultFabricLabel(successMessage, requestedCommand);
                    break;
                case "set_acl_entry":
                    HandleSetAclEntry(successMessage, requestedCommand);
                    break;
                case "set_node_binding":
                    HandleSetNodeBinding(successMessage, requestedCommand);
                    break;
                case "set_loglevel":
                    HandleSetLogLevel(successMessage, requestedCommand);
                    break;
                case "ping_node":
                    HandlePingNode(successMessage, requestedCommand);
                    break;
                case "open_commissioning_window":
                    HandleOpenCommissioningWindow(successMessage, requestedCommand);
                    break;
                case "diagnostics":
                    HandleGetServerDiagnostics(successMessage, requestedCommand);
                    break;
                case "get_thread_border_routers":
                    HandleGetThreadBorderRouters(successMessage);
                    break;
                case "get_thread_diagnostics":
                    HandleGetThreadDiagnostics(successMessage);
                    break;
                case "get_network_topology":
                    HandleGetNetworkTopology(successMessage);
                    break;
                case "server_info":
                    HandleGetServerInfo(successMessage, requestedCommand);
                    break;
                case "get_vendor_names":
                    HandleGetVendorNames(successMessage, requestedCommand);
                    break;
                case "interview_node":
                    HandleInterviewNode(successMessage, requestedCommand);
                    break;
                case "update_node":
                    HandleUpdateNode(successMessage, requestedCommand);
                    break;
                case "get_fabric_label":
                    HandleGetFabricLabel(successMessage);
                    break;
                case "get_icd_state":
                    HandleGetIcdState(successMessage, requestedCommand);
                    break;
                case "register_icd":
                    HandleRegisterIcd(successMessage, requestedCommand);
                    break;
                case "unregister_icd":
                    HandleUnregisterIcd(successMessage, requestedCommand);
                    break;
                case "resync_icd":
                    HandleResyncIcd(requestedCommand);
                    break;
                case "remove_node":
                    //nothing to be done here, bos object remove will follow
                    break;
                default:
                    // Any command name not listed lands here, so a new request type without its
                    // own case makes its success replies throw.
                    throw new MatterUnknownSuccessResultException($"Received unhandled success result for {requestedCommand.Command} command.");
            }
        }

        private void HandleInterviewNode(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            //nothing to be done here, node object update will follow
        }

        private void HandleUpdateNode(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            // Only logs. The node id comes from the request, and the reply content is not read.
            var nodeId = requestedCommand.GetArgument<ulong>("node_id");
            alg.LogDeviceMessage(MessageType.Info, "Matter Driver", $"Software update started for node {alg.DescribeNode(nodeId)}.");
        }

        private void HandleGetVendorNames(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            // The result is cast straight to JObject, so a non-object result throws
            // InvalidCastException. Each property name must parse as an int or int.Parse throws,
            // and ToDictionary throws when two names parse to the same key, for example "1" and
            // "01".
            var vendorNames = ((JObject)successMessage.Result).Properties()
                .ToDictionary(
                    p => int.Parse(p.Name),
                    p => (string)p.Value);
            // Replacement is decided by entry count alone. Example: current map has 120 entries
            // and the reply has 121, so the map is replaced; if the reply has 120 entries with one
            // renamed, nothing changes.
            if (vendorNames.Count != alg.VendorNames.Count)
            {
                alg.VendorNames = vendorNames;
            }
        }

        private void HandleGetServerInfo(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            // The whole result is the server info object here, unlike diagnostics, where it sits
            // under "info".
            var serverInfo = successMessage.Result.To<ServerInfoMessage>();
            alg.SetServerInfo(serverInfo);
        }

        private void HandleGetServerDiagnostics(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            // Diagnostics nest the server info under "info", and it is stored the same way as for
            // server_info.
            var serverInfo = successMessage.Result["info"].To<ServerInfoMessage>();
            alg.SetServerInfo(serverInfo);
            // Only the "nodes" array is counted. A missing key or a non-array value counts as 0
            // instead of throwing.
            var nodeCount = (successMessage.Result["nodes"] as JArray)?.Count ?? 0;
            alg.LogDeviceMessage(
                MessageType.Info,
                "Matter Driver",
                $"Diagnostics: SDK {serverInfo.SdkVersion}, {nodeCount} node(s).");
        }

        private void HandleGetThreadBorderRouters(SuccessResultMessage successMessage)
        {
            var borderRouters = successMessage.Result.To<List<BorderRouterData>>();

            // An empty list still logs, with count 0 and nothing after the colon.
            var description = string.Join(", ", borderRouters.Select(DescribeBorderRouter));
            alg.LogDeviceMessage(
                MessageType.Info,
                "Matter Driver",
                $"Discovered {borderRouters.Count} Thread border router(s): {description}");
        }

        private string DescribeBorderRouter(Models.MatterMessageModels.BorderRouterData borderRouter)
        {
            // The label is the first non-null of model name, vendor name and hex extended address.
            // An empty string is not null, so it is used as the label.
            var label = borderRouter.ModelName ?? borderRouter.VendorName ?? borderRouter.ExtAddressHex;
            return $"{label} (network: {borderRouter.NetworkName})";
        }

        private void HandleGetThreadDiagnostics(SuccessResultMessage successMessage)
        {
            var threadDiagnostics = successMessage.Result.To<List<ThreadDiagnosticsData>>();

            var description = string.Join(", ", threadDiagnostics.Select(DescribeThreadDiagnostics));
            alg.LogDeviceMessage(
                MessageType.Info,
                "Matter Driver",
                $"Thread diagnostics for {threadDiagnostics.Count} network(s): {description}");
        }

        private string DescribeThreadDiagnostics(ThreadDiagnosticsData threadDiagnosticsData)
        {
            // Example: network "Home" with 3 nodes gives "'Home' (3 node(s), source ...)",
            // followed by the source value.
            var description = $"'{threadDiagnosticsData.NetworkName}' ({threadDiagnosticsData.Nodes.Count} node(s), source {threadDiagnosticsData.Source})";
            // The partial reason is appended only when it is non-empty, so a complete result ends
            // after the source.
            if (!string.IsNullOrEmpty(threadDiagnosticsData.PartialReason))
            {
                description += $", partial: {threadDiagnosticsData.PartialReason}";
            }
            return description;
        }

        private void HandleGetNetworkTopology(SuccessResultMessage successMessage)
        {
            var networkTopology = successMessage.Result.To<NetworkTopologyData>();
            // The topology is stored on alg first, then a one-line summary goes to the debug log
            // rather than the device log.
            alg.SetNetworkTopology(networkTopology);
            alg.LogDebugMessage(DebugLogSourceType.Driver, "Network topology received.", DescribeNetworkTopology(networkTopology));
        }

        private string DescribeNetworkTopology(NetworkTopologyData networkTopology)
        {
            // Kind and Network are compared as exact strings. Entries of any other kind count in
            // the totals but in no named group. Example: 5 nodes with 3 "matter", 1
            // "border_router" and 1 other give "5 nodes (3 commissioned, 1 border routers)".
            var matterNodeCount = networkTopology.Nodes.Count(node => node.Kind == "matter");
            var borderRouterCount = networkTopology.Nodes.Count(node => node.Kind == "border_router");
            var threadLinkCount = networkTopology.Connections.Count(connection => connection.Network == "thread");
            var wifiLinkCount = networkTopology.Connections.Count(connection => connection.Network == "wifi");

            return $"{networkTopology.Nodes.Count} nodes ({matterNodeCount} commissioned, {borderRouterCount} border routers), {networkTopology.Connections.Count} link(s) ({threadLinkCount} Thread, {wifiLinkCount} Wi-Fi)";
        }

        private void HandleGetNodeIpAddresses(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            var nodeId = requestedCommand.GetArgument<ulong>("node_id");
            // The reply is a plain array of address strings, passed whole for the node named in
            // the request.
            var ipAddresses = successMessage.Result.To<string[]>();
            alg.UpdateBOSNodeIpAddress(nodeId, ipAddresses);
        }

        private void HandleOpenCommissioningWindow(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            // The reply carries the manual and QR setup codes that the window opened with. They
            // are stored on the node through UpdateMultiAdminCodes.
            var commissionWindow = successMessage.Result.To<OpenCommissioningWindowData>();
            var nodeId = requestedCommand.GetArgument<ulong>("node_id");

            var node = alg.GetBosNode(nodeId);
            node.UpdateMultiAdminCodes(commissionWindow.SetupManualCode, commissionWindow.SetupQrCode);

            // A successful reply shows that the node answered, so its last-contact time is set to
            // now in UTC, as after attribute reads and device commands.
            node.LastCommunicationUtc = DateTime.UtcNow;
        }

        private void HandlePingNode(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            var nodeId = requestedCommand.GetArgument<ulong>("node_id");
            // The node is reachable if any property in the reply is true; an empty
            // object counts as unreachable.
            var isReachable = ((JObject)successMessage.Result).Properties().Any(p => p.Value.Value<bool>());
            alg.SetBOSNodeAvailability(nodeId, isReachable);
        }

        private void HandleSetNodeBinding(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            alg.LogDeviceMessage(MessageType.Info, "Matter Driver", "Set node binding successfully.");
        }

        private void HandleSetLogLevel(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            // A null argument shows as '' in the log message instead of failing the format.
            var consoleLogLevel = requestedCommand.GetArgument<string>("console_loglevel") ?? string.Empty;
            var fileLogLevel = requestedCommand.GetArgument<string>("file_loglevel") ?? string.Empty;
            alg.LogDeviceMessage(MessageType.Info, "Matter Driver", $"Log levels set (console: '{consoleLogLevel}', file: '{fileLogLevel}').");
        }

        private void HandleSetAclEntry(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            alg.LogDeviceMessage(MessageType.Info, "Matter Driver", "Set ACL entry successfully.");
        }

        private void HandleSetDefaultFabricLabel(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            // The label is re-read only from server schema version 12 upward. On older schemas a
            // successful set is followed by nothing.
            if (alg.ServerSchemaVersion >= 12)
            {
                alg.GetFabricLabel(); //setting fabric_label was successful but we might have renamed the server with the previous name, so we always have to make sure server has the updated name
            }
        }

        private void HandleGetFabricLabel(SuccessResultMessage successMessage)
        {
            // A missing or null fabric_label is stored as an empty string, so FabricLabel is never
            // set to null here.
            alg.FabricLabel = (string?)successMessage.Result["fabric_label"] ?? string.Empty;
        }

        private void HandleGetIcdState(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            var nodeId = requestedCommand.GetArgument<ulong>("node_id");
            // get_icd_state, register_icd and unregister_icd all store the returned ICD state in
            // the same way. The latter two also log, and register prints "/" when no operating
            // mode is given.
            var icdState = successMessage.Result.To<IcdStateData>();
            alg.UpdateNodeIcdState(nodeId, icdState);
        }

        private void HandleRegisterIcd(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            var nodeId = requestedCommand.GetArgument<ulong>("node_id");
            var icdState = successMessage.Result.To<IcdStateData>();
            alg.UpdateNodeIcdState(nodeId, icdState);
            alg.LogDeviceMessage(MessageType.Info, "Matter Driver", $"ICD registered for node {alg.DescribeNode(nodeId)} (mode: {icdState.OperatingMode ?? "/"}).");
        }

        private void HandleUnregisterIcd(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            var nodeId = requestedCommand.GetArgument<ulong>("node_id");
            var icdState = successMessage.Result.To<IcdStateData>();
            alg.UpdateNodeIcdState(nodeId, icdState);
            alg.LogDeviceMessage(MessageType.Info, "Matter Driver", $"ICD unregistered for node {alg.DescribeNode(nodeId)}.");
        }

        private void HandleResyncIcd(CommandMessage requestedCommand)
        {
            // resync returns no state to store. Only a log entry is written, and the reply is not
            // read.
            var nodeId = requestedCommand.GetArgument<ulong>("node_id");
            alg.LogDeviceMessage(MessageType.Info, "Matter Driver", $"ICD resync started for node {alg.DescribeNode(nodeId)}. The device may take up to its idle-mode timeout to reconnect.");
        }

        private void HandleReadAttribute(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            // Any result other than a JObject, an array included, throws before any cluster is
            // touched.
            if (successMessage.Result is not JObject commandResult)
            {
                throw new InvalidOperationException($"Failed to handle ReadAttribute for request command (Id: {requestedCommand.MessageId}).");
            }

            var nodeId = requestedCommand.GetArgument<ulong>("node_id");

            // Each property is one attribute keyed by an "endpoint/cluster/attribute" path in
            // decimal. Example: "1/6/0" splits into endpoint 1, cluster 6 and attribute 0, and the
            // value is set on that cluster of the requested node.
            foreach (var attributeResponse in commandResult.Properties())
            {
                var attributePath = attributeResponse.Name;
                var attributeValue = attributeResponse.Value.To<object>();

                // A path with fewer than three parts throws IndexOutOfRangeException, and a
                // non-numeric part throws FormatException. Attributes handled earlier in the loop
                // stay applied.
                var parts = attributePath.Split("/");
                // An endpoint above 65535 does not fit a ushort and throws OverflowException.
                var endPoint = ushort.Parse(parts[0]);
                var clusterId = uint.Parse(parts[1]);
                var attributeId = uint.Parse(parts[2]);

                // The node comes from the request, not from the path, which holds no node id.
                var bosCluster = alg.GetBosCluster(nodeId, endPoint, clusterId);
                bosCluster.SetAttribute(attributeId, attributeValue);
                // Contact time is refreshed once per attribute, so it ends at the time of the last
                // one.
                bosCluster.MatterNode.LastCommunicationUtc = DateTime.UtcNow;

            }
        }

        private void HandleWriteAttribute(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            //nothing to be done here, writeattribute doesnt return anything but Status:Success/Failure
        }

        private void HandleGetAvailableSoftwareVersions(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            var nodeId = requestedCommand.GetArgument<ulong>("node_id");
            // A check_node_update reply is stored as the available software version for the node
            // named in the request.
            var availableVersionData = successMessage.Result.To<MatterNodeAvailableVersion>();
            alg.UpdateAvailableSoftwareVersion(nodeId, availableVersionData);
        }

        private void HandleDeviceCommand(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            // Cluster, node and endpoint all come from the request. The reply payload itself is
            // interpreted by the cluster's own HandleSuccessResponse.
            var clusterId = requestedCommand.GetArgument<ClusterId>("cluster_id");
            var nodeId = requestedCommand.GetArgument<ulong>("node_id");
            var endPointId = requestedCommand.GetArgument<ushort>("endpoint_id");

            // ClusterId is cast to uint to match GetBosCluster, the same key form that
            // read_attribute parses from its paths.
            var bosCluster = alg.GetBosCluster(nodeId, endPointId, (uint)clusterId);
            bosCluster.HandleSuccessResponse(successMessage, requestedCommand);
            bosCluster.MatterNode.LastCommunicationUtc = DateTime.UtcNow;
        }

        private void HandleDiscoverCommissionableNodes(SuccessResultMessage successMessage)
        {
            // Discovered devices are only logged here, and no node is added to alg.
            var commissionableNodeData = successMessage.Result.To<List<CommissionableNodeData>>();

            var description = string.Join(", ", commissionableNodeData.Select(DescribeCommissionableNode));
            alg.LogDeviceMessage(
                MessageType.Info,
                "Matter Driver",
                $"Discovered {commissionableNodeData.Count} commissionable Matter device(s): {description}");
        }

        private string DescribeCommissionableNode(CommissionableNodeData node)
        {
            // Names the device by the first of these that exists: its device name; its vendor name
            // from alg.VendorNames with the long discriminator; the discriminator alone. Example:
            // no device name and a vendor id absent from VendorNames give "disc" plus the
            // discriminator.
            if (!string.IsNullOrEmpty(node.DeviceName))
            {
                return node.DeviceName;
            }

            if (node.VendorId.HasValue && alg.VendorNames.TryGetValue(node.VendorId.Value, out var vendorName))
            {
                return $"{vendorName} (disc {node.LongDiscriminator})";
            }

            return $"disc {node.LongDiscriminator}";
        }

        private void HandleGetNodes(SuccessResultMessage successMessage)
        {
            // get_nodes and start_listening both return the full node list, so both take this
            // path, which also prunes nodes missing from the reply.
            var matterNodesData = successMessage.Result.To<List<MatterNodeData>>();
            UpdateMatterNodesInBos(matterNodesData);
        }

        private void HandleGetNode(SuccessResultMessage successMessage)
        {
            // A single node is added or updated here, and no other node is pruned.
            var matterNodeData = successMessage.Result.To<MatterNodeData>();
            UpdateOrAddMatterNode(matterNodeData);
        }

        private void HandleCommissionWithCode(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            var matterNodeData = successMessage.Result.To<MatterNodeData>();
            // The attempt id from the request links the reply to its tracked job. If GetJob finds
            // none, nothing is marked, but the success is still logged.
            var commissionAttemptId = requestedCommand.GetArgument<int>("commission_attempt_id");

            alg.CommissionJobTracker.GetJob(commissionAttemptId)?.MarkCompleted(success: true);

            alg.LogDeviceMessage(MessageType.Info, "Matter Driver", $"Node {alg.DescribeNode(matterNodeData.NodeId)} commissioned successfully.");
        }

        private void HandleCommissionOnNetwork(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            // Works like commission_with_code. The returned node data is used only for its id in
            // the log message.
            var matterNodeData = successMessage.Result.To<MatterNodeData>();
            var commissionAttemptId = requestedCommand.GetArgument<int>("commission_attempt_id");

            alg.CommissionJobTracker.GetJob(commissionAttemptId)?.MarkCompleted(success: true);

            alg.LogDeviceMessage(MessageType.Info, "Matter Driver", $"Node {alg.DescribeNode(matterNodeData.NodeId)} commissioned successfully.");
        }

        private void UpdateMatterNodesInBos(List<MatterNodeData> matterNodesData)
        {
            // Each node is synced inside its own try, so a node that throws is logged as an error
            // and the rest still sync.
            foreach (var matterNodeData in matterNodesData)
            {
                try
                {
                    UpdateOrAddMatterNode(matterNodeData);
                }
                catch (Exception exc)
                {
                    alg.LogDeviceMessage(MessageType.Error, "Matter Driver", $"Failed to sync Matter node {alg.DescribeNode(matterNodeData.NodeId)}.", exc);
                }
            }

            // The full id list from the reply is passed on, including nodes whose sync failed
            // above.
            alg.RemoveUnfetchedNodesFromBos(matterNodesData.Select(x => x.NodeId));
        }

        private void UpdateOrAddMatterNode(MatterNodeData matterNodeData)
        {
            // An existing node is updated and then its ICD state is requested again. A new node is
            // added without that request.
            if (alg.BosMatterNodeExists(matterNodeData.NodeId))
            {
                var node = alg.GetBosNode(matterNodeData.NodeId);
                alg.UpdateMatterNode(node, matterNodeData);

                alg.GetIcdState(matterNodeData.NodeId);
            }
            else
            {
                alg.AddMatterNode(matterNodeData);
            }
        }

        private bool IsErrorSuccessResponse(JToken jToken, out int? statusCode)
        {
            statusCode = null;
            // Only an array whose first element is an object with a Status is checked. Plain
            // objects, empty arrays and later elements are never treated as errors.
            if (jToken is JArray jArray)
            {
                if (jArray.FirstOrDefault() is JObject singularResultObject)
                {
                    if (singularResultObject["Status"] is not null)
                    {
                        // A JSON null Status converts to a null statusCode, which is not treated
                        // as an error.
                        statusCode = (int?)singularResultObject["Status"];
                        // Both sides are compared as bytes, so only the low byte counts: 256
                        // truncates to 0 and compares the same as 0.
                        if (statusCode.HasValue && (byte)statusCode.Value != (byte)Common.StatusCode.Success)
                        {
                            return true;
                        }
                    }
                }
            }

            // On a false return statusCode may still hold the Success value, and the caller does
            // not read it then.
            return false;
        }
    }
}
