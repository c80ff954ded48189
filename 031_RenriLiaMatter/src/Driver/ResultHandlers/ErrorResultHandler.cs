/*
 * Turns an error result from the Matter server into a log entry and, for some commands, a
 * corrective step, choosing the handler by the command string of the request that failed rather
 * than by anything in the error itself. Handlers read what they need back out of the original
 * CommandMessage: node id, attribute path, endpoint, cluster or commission attempt id. Every
 * handler logs through the IBOSMatterServer passed to the constructor. A failed write is followed
 * by a read, a failed remove still drops the node from BOS, a failed ping marks the node
 * unavailable, a failed device command is handed to its cluster, and a failed commissioning closes
 * its tracked job. Any command without a case raises an exception.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Log.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace RenriLia.Matter.Driver.ResultHandlers
{
    /// <summary>
    /// Keeps no per-result state, so one instance can process results one after another; every
    /// effect goes through the server object it was built with.
    /// </summary>
    public class ErrorResultHandler
    {
        /// <summary>
        /// Target of every log line and every follow-up call; assigned once and never replaced.
        /// </summary>
        private readonly IBOSMatterServer _bosMatterServer;

        public ErrorResultHandler(IBOSMatterServer bosMatterServer)
        {
            _bosMatterServer = bosMatterServer;
        }

        /// <summary>
        /// The caller must already have paired the error with the request it answers, because the
        /// switch reads only requestedCommand.Command; the error message is passed through to the
        /// handlers untouched.
        /// </summary>
        public void HandleMessage(Models.MatterMessageModels.ErrorResultMessage errorMessage, CommandMessage requestedCommand)
        {
            switch (requestedCommand.Command)
            {
                case "commission_with_code":
                    HandleCommissionWithCode(errorMessage, requestedCommand);
                    break;

                case "commission_on_network":
                    HandleCommissionOnNetwork(errorMessage, requestedCommand);
                    break;

                case "device_command":
                    HandleDeviceCommand(errorMessage, requestedCommand);
                    break;

                case "ping_node":
                    HandlePingNode(errorMessage, requestedCommand);
                    break;

                case "open_commissioning_window":
                    HandleOpenCommissioningWindow(errorMessage, requestedCommand);
                    break;

                case "set_acl_entry":
                    HandleSetAclEntry(errorMessage, requestedCommand);
                    break;

                case "set_node_binding":
                    HandleSetNodeBinding(errorMessage, requestedCommand);
                    break;

                case "remove_node":
                    HandleRemoveNode(errorMessage, requestedCommand);
                    break;

                case "write_attribute":
                    HandleWriteAttribute(errorMessage, requestedCommand);
                    break;

                case "read_attribute":
                    HandleReadAttribute(errorMessage, requestedCommand);
                    break;

                case "interview_node":
                    HandleInterviewNode(errorMessage, requestedCommand);
                    break;

                case "get_node":
                    HandleGetNode(errorMessage, requestedCommand);
                    break;

                // Both command names share one handler, so a failed "start_listening" is logged
                // with the same "Failed to get nodes" text at Error level.
                case "get_nodes":
                case "start_listening":
                    HandleGetNodes(errorMessage, requestedCommand);
                    break;

                case "discover":
                    HandleDiscoverCommissionableNodes(errorMessage, requestedCommand);
                    break;

                case "set_thread_dataset":
                    HandleSetThreadDataset(errorMessage, requestedCommand);
                    break;

                case "set_wifi_credentials":
                    HandleSetWifiCredentials(errorMessage, requestedCommand);
                    break;

                case "check_node_update":
                    HandleCheckNodeUpdate(errorMessage, requestedCommand);
                    break;

                case "update_node":
                    HandleUpdateNode(errorMessage, requestedCommand);
                    break;

                case "get_icd_state":
                    HandleGetIcdState(errorMessage, requestedCommand);
                    break;

                case "register_icd":
                    HandleRegisterIcd(errorMessage, requestedCommand);
                    break;

                case "unregister_icd":
                    HandleUnregisterIcd(errorMessage, requestedCommand);
                    break;

                case "resync_icd":
                    HandleResyncIcd(errorMessage, requestedCommand);
                    break;

                // These four take only the error message, since their log lines use no argument
                // from the request.
                case "get_fabric_label":
                    HandleGetFabricLabel(errorMessage);
                    break;

                case "get_thread_border_routers":
                    HandleGetThreadBorderRouters(errorMessage);
                    break;

                case "get_thread_diagnostics":
                    HandleGetThreadDiagnostics(errorMessage);
                    break;

                case "get_network_topology":
                    HandleGetNetworkTopology(errorMessage);
                    break;

                // A command sent by the driver but missing from this switch ends here, so adding a
                // new command also needs a case above or its failures will throw instead of being
                // logged.
                default:
                    // The cast to MatterServerErrorCode only changes how the code is printed; a
                    // value with no matching member prints as its plain number.
                    throw new MatterUnknownErrorResultException($"Received unhandled error result for command (Id: {requestedCommand.MessageId}, Command: {requestedCommand.Command}, ErrorCode: {(MatterServerErrorCode)errorMessage.ErrorCode}, Details: {errorMessage.Details}).");
            }
        }

        /// <summary>
        /// Logs the failure, then sends a ReadAttribute for the same node and path; if that read
        /// also fails it arrives at HandleReadAttribute, which only logs, so a persistent failure
        /// does not keep re-issuing requests.
        /// </summary>
        private void HandleWriteAttribute(Models.MatterMessageModels.ErrorResultMessage errorMessage, CommandMessage requestedCommand)
        {
            var nodeId = requestedCommand.GetArgument<ulong>("node_id");
            // A missing path becomes an empty string, which is what both the log text and the
            // follow-up read then receive.
            var attributePath = requestedCommand.GetArgument<string>("attribute_path") ?? string.Empty;
            _bosMatterServer.LogDeviceMessage(MessageType.Warning, "Matter Driver", $"Failed to write attribute {attributePath} for node {_bosMatterServer.DescribeNode(nodeId)}. Error: {errorMessage.Details}");
            _bosMatterServer.ReadAttribute(nodeId, attributePath);
        }

        /// <summary>
        /// Unlike the write case this issues no follow-up request, which is what stops the
        /// write-then-read chain after one step.
        /// </summary>
        private void HandleReadAttribute(Models.MatterMessageModels.ErrorResultMessage errorMessage, CommandMessage requestedCommand)
        {
            var nodeId = requestedCommand.GetArgument<ulong>("node_id");
            var attributePath = requestedCommand.GetArgument<string>("attribute_path") ?? string.Empty;
            _bosMatterServer.LogDeviceMessage(MessageType.Warning, "Matter Driver", $"Failed to read attribute {attributePath} for node {_bosMatterServer.DescribeNode(nodeId)}. Error: {errorMessage.Details}");
        }

        private void HandleInterviewNode(Models.MatterMessageModels.ErrorResultMessage errorMessage, CommandMessage requestedCommand)
        {
            var nodeId = requestedCommand.GetArgument<ulong>("node_id");
            _bosMatterServer.LogDeviceMessage(MessageType.Warning, "Matter Driver", $"Failed to interview node " + _bosMatterServer.DescribeNode(nodeId) + $". Error: {errorMessage.Details}");
        }

        private void HandleGetNode(Models.MatterMessageModels.ErrorResultMessage errorMessage, CommandMessage requestedCommand)
        {
            var nodeId = requestedCommand.GetArgument<ulong>("node_id");
            _bosMatterServer.LogDeviceMessage(MessageType.Warning, "Matter Driver", "Failed to get node " + _bosMatterServer.DescribeNode(nodeId) + $". Error: {errorMessage.Details}");
        }

        /// <summary>
        /// Logged as Error rather than Warning, as are discovery, network credential, binding, ACL,
        /// commissioning window, software update and ICD register/unregister/resync failures;
        /// single-node reads and queries use Warning.
        /// </summary>
        private void HandleGetNodes(Models.MatterMessageModels.ErrorResultMessage errorMessage, CommandMessage requestedCommand)
        {
            _bosMatterServer.LogDeviceMessage(MessageType.Error, "Matter Driver", $"Failed to get nodes. Error: {errorMessage.Details}");
        }

        private void HandleDiscoverCommissionableNodes(Models.MatterMessageModels.ErrorResultMessage errorMessage, CommandMessage requestedCommand)
        {
            _bosMatterServer.LogDeviceMessage(MessageType.Error, "Matter Driver", $"Failed to discover commissionable nodes. Error: {errorMessage.Details}");
        }

        private void HandleSetThreadDataset(Models.MatterMessageModels.ErrorResultMessage errorMessage, CommandMessage requestedCommand)
        {
            _bosMatterServer.LogDeviceMessage(MessageType.Error, "Matter Driver", $"Failed to set Thread dataset. Error: {errorMessage.Details}");
        }

        private void HandleSetWifiCredentials(Models.MatterMessageModels.ErrorResultMessage errorMessage, CommandMessage requestedCommand)
        {
            _bosMatterServer.LogDeviceMessage(MessageType.Error, "Matter Driver", $"Failed to set WiFi credentials. Error: {errorMessage.Details}");
        }

        private void HandleCheckNodeUpdate(Models.MatterMessageModels.ErrorResultMessage errorMessage, CommandMessage requestedCommand)
        {
            var nodeId = requestedCommand.GetArgument<ulong>("node_id");
            _bosMatterServer.LogDeviceMessage(MessageType.Warning, "Matter Driver", "Failed to check software update for node " + _bosMatterServer.DescribeNode(nodeId) + $". Error: {errorMessage.Details}");
        }

        private void HandleUpdateNode(Models.MatterMessageModels.ErrorResultMessage errorMessage, CommandMessage requestedCommand)
        {
            var nodeId = requestedCommand.GetArgument<ulong>("node_id");
            _bosMatterServer.LogDeviceMessage(MessageType.Error, "Matter Driver", "Failed to update software for node " + _bosMatterServer.DescribeNode(nodeId) + $". Error: {errorMessage.Details}");
        }

        /// <summary>
        /// BOS removal happens even though the fabric removal failed, so the node vanishes from BOS
        /// while the device may still hold its commissioning, as the warning text tells the user.
        /// </summary>
        private void HandleRemoveNode(Models.MatterMessageModels.ErrorResultMessage errorMessage, CommandMessage requestedCommand)
        {
            var nodeId = requestedCommand.GetArgument<ulong>("node_id");
            _bosMatterServer.LogDeviceMessage(MessageType.Warning, "Matter Driver", $"Failed to remove node {_bosMatterServer.DescribeNode(nodeId)} from the fabric, removing it from " +
                $"BOS anyway. The device may still be commissioned and need a factory reset. Error: {errorMessage.Details}");
            _bosMatterServer.RemoveBosMatterNode(nodeId);
        }

        private void HandleSetNodeBinding(Models.MatterMessageModels.ErrorResultMessage errorMessage, CommandMessage requestedCommand)
        {
            var nodeId = requestedCommand.GetArgument<ulong>("node_id");
            _bosMatterServer.LogDeviceMessage(MessageType.Error, "Matter Driver", "Failed to set node binding for node " + _bosMatterServer.DescribeNode(nodeId) + $". Error: {errorMessage.Details}");
        }

        private void HandleSetAclEntry(Models.MatterMessageModels.ErrorResultMessage errorMessage, CommandMessage requestedCommand)
        {
            var nodeId = requestedCommand.GetArgument<ulong>("node_id");
            _bosMatterServer.LogDeviceMessage(MessageType.Error, "Matter Driver", "Failed to set ACL entry for node " + _bosMatterServer.DescribeNode(nodeId) + $". Error: {errorMessage.Details}");
        }

        private void HandleOpenCommissioningWindow(Models.MatterMessageModels.ErrorResultMessage errorMessage, CommandMessage requestedCommand)
        {
            var nodeId = requestedCommand.GetArgument<ulong>("node_id");
            _bosMatterServer.LogDeviceMessage(MessageType.Error, "Matter Driver", "Failed to open commissioning window for node " + _bosMatterServer.DescribeNode(nodeId) + $". Error: {errorMessage.Details}");
        }

        /// <summary>
        /// The node is flagged unavailable first and the warning is written after, so a failed ping
        /// always changes availability, not just the log.
        /// </summary>
        private void HandlePingNode(Models.MatterMessageModels.ErrorResultMessage errorMessage, CommandMessage requestedCommand)
        {
            var nodeId = requestedCommand.GetArgument<ulong>("node_id");
            _bosMatterServer.SetBOSNodeAvailability(nodeId, false);
            _bosMatterServer.LogDeviceMessage(MessageType.Warning, "Matter Driver", "Failed to ping node " + _bosMatterServer.DescribeNode(nodeId) + $". Error: {errorMessage.Details}");
        }

        /// <summary>
        /// Pulls cluster, node, endpoint and command name from the request to build the log line
        /// and locate the matching BOS cluster; that cluster then receives both the error and the
        /// original request through HandleErrorResponse, so any per-command recovery lives in the
        /// cluster code.
        /// </summary>
        private void HandleDeviceCommand(Models.MatterMessageModels.ErrorResultMessage errorMessage, CommandMessage requestedCommand)
        {
            var cluster = requestedCommand.GetArgument<ClusterId>("cluster_id");
            var nodeId = requestedCommand.GetArgument<ulong>("node_id");
            var endpoint = requestedCommand.GetArgument<ushort>("endpoint_id");
            var cmd = requestedCommand.GetArgument<string>("command_name") ?? string.Empty;
            _bosMatterServer.LogDeviceMessage(MessageType.Error, "Matter Driver", $"Device command '{cmd}' failed for node {_bosMatterServer.DescribeNode(nodeId)} (Endpoint: {endpoint}, Cluster: {cluster}). Error: {errorMessage.Details}");
            // GetBosCluster takes the cluster id as uint, hence the cast from the ClusterId value
            // read out of the request.
            var bosCluster = _bosMatterServer.GetBosCluster(nodeId, endpoint, (uint)cluster);
            bosCluster.HandleErrorResponse(errorMessage, requestedCommand);
        }

        /// <summary>
        /// The commission attempt id from the request selects the tracked job; MarkCompleted(false)
        /// closes it as failed, and the null-conditional call skips this when the tracker returns
        /// no job for that id.
        /// </summary>
        private void HandleCommissionWithCode(Models.MatterMessageModels.ErrorResultMessage errorMessage, CommandMessage requestedCommand)
        {
            var commissionAttemptId = requestedCommand.GetArgument<int>("commission_attempt_id");
            var commissionJob = _bosMatterServer.CommissionJobTracker.GetJob(commissionAttemptId);
            commissionJob?.MarkCompleted(false);
            _bosMatterServer.LogDeviceMessage(MessageType.Error, "Matter Driver", $"Commissioning with code failed. Error: {errorMessage.Details}");
        }

        /// <summary>
        /// Same job handling as HandleCommissionWithCode; only the log text differs.
        /// </summary>
        private void HandleCommissionOnNetwork(Models.MatterMessageModels.ErrorResultMessage errorMessage, CommandMessage requestedCommand)
        {
            var commissionAttemptId = requestedCommand.GetArgument<int>("commission_attempt_id");
            var commissionJob = _bosMatterServer.CommissionJobTracker.GetJob(commissionAttemptId);
            commissionJob?.MarkCompleted(false);
            _bosMatterServer.LogDeviceMessage(MessageType.Error, "Matter Driver", $"Commissioning on network failed. Error: {errorMessage.Details}");
        }

        /// <summary>
        /// Error code 100 gets its own message pointing the user to re-run with 'allow multi
        /// admin'; every other code falls through to the generic text, and both branches log at
        /// Error.
        /// </summary>
        private void HandleRegisterIcd(Models.MatterMessageModels.ErrorResultMessage errorMessage, CommandMessage requestedCommand)
        {
            var nodeId = requestedCommand.GetArgument<ulong>("node_id");
            if (errorMessage.ErrorCode == 100)
            {
                _bosMatterServer.LogDeviceMessage(MessageType.Error, "Matter Driver", $"ICD registration rejected for node {_bosMatterServer.DescribeNode(nodeId)}: administrators from " +
                    $"other vendors may not support LIT mode. Re-run Register ICD with 'allow multi admin' to force it. Details: {errorMessage.Details}");
            }
            else
            {
                _bosMatterServer.LogDeviceMessage(MessageType.Error, "Matter Driver", "Failed to register ICD for node " + _bosMatterServer.DescribeNode(nodeId) + $". Error: {errorMessage.Details}");
            }
        }

        private void HandleGetIcdState(Models.MatterMessageModels.ErrorResultMessage errorMessage, CommandMessage requestedCommand)
        {
            var nodeId = requestedCommand.GetArgument<ulong>("node_id");
            _bosMatterServer.LogDeviceMessage(MessageType.Warning, "Matter Driver", "Failed to get ICD state for node " + _bosMatterServer.DescribeNode(nodeId) + $". Error: {errorMessage.Details}");
        }

        private void HandleUnregisterIcd(Models.MatterMessageModels.ErrorResultMessage errorMessage, CommandMessage requestedCommand)
        {
            var nodeId = requestedCommand.GetArgument<ulong>("node_id");
            _bosMatterServer.LogDeviceMessage(MessageType.Error, "Matter Driver", "Failed to unregister ICD for node " + _bosMatterServer.DescribeNode(nodeId) + $". Error: {errorMessage.Details}");
        }

        private void HandleResyncIcd(Models.MatterMessageModels.ErrorResultMessage errorMessage, CommandMessage requestedCommand)
        {
            var nodeId = requestedCommand.GetArgument<ulong>("node_id");
            _bosMatterServer.LogDeviceMessage(MessageType.Error, "Matter Driver", "Failed to resync ICD for node " + _bosMatterServer.DescribeNode(nodeId) + $". Error: {errorMessage.Details}");
        }

        private void HandleGetFabricLabel(Models.MatterMessageModels.ErrorResultMessage errorMessage)
        {
            _bosMatterServer.LogDeviceMessage(MessageType.Warning, "Matter Driver", $"Failed to get fabric label. Error: {errorMessage.Details}");
        }

        private void HandleGetThreadBorderRouters(Models.MatterMessageModels.ErrorResultMessage errorMessage)
        {
            _bosMatterServer.LogDeviceMessage(MessageType.Warning, "Matter Driver", $"Failed to get Thread Border Routers. Error: {errorMessage.Details}");
        }

        private void HandleGetThreadDiagnostics(Models.MatterMessageModels.ErrorResultMessage errorMessage)
        {
            _bosMatterServer.LogDeviceMessage(MessageType.Warning, "Matter Driver", $"Failed to get Thread diagnostics. Error: {errorMessage.Details}");
        }

        private void HandleGetNetworkTopology(Models.MatterMessageModels.ErrorResultMessage errorMessage)
        {
            _bosMatterServer.LogDeviceMessage(MessageType.Warning, "Matter Driver", $"Failed to get network topology. Error: {errorMessage.Details}");
        }
    }
}
