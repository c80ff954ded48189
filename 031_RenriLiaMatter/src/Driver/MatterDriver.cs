/*
 * Keeps a WebSocket client connected to a Matter server, sends it JSON commands and routes its
 * replies and events back into the shared matterServer object. ConnectAsync starts a background
 * loop that waits for the server to be healthy, connects, reports ServerConnected and then reads
 * whole messages until the socket closes or fails, after which it reports ServerDisconnected and
 * retries every five seconds. Each public command method builds a CommandMessage with an id from
 * _requestResponseMapper and hands it to SendMatterCommandAsync, which checks enablement,
 * connection and schema version, records the request and writes the JSON under a send lock.
 * Incoming success and error results are matched back to their request through the same mapper
 * before being passed to the result handlers. A server_info message triggers a fixed start-up
 * sequence of commands.
 */
namespace RenriLia.Matter.Driver;

using System;
using System.IO;
using System.Net.Security;
using System.Net.WebSockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Drivers.Matter;
using BOSCommon.Log.Common;
using BOSCommon.Log.Data;

using Common;
using Docker;
using Exceptions;
using Helpers;
using Microsoft.Win32;
using Models.MatterMessageModels;
using Newtonsoft.Json.Linq;
using ResultHandlers;

/// <summary>
/// Implements the common driver interface; all send and receive paths go through matterServer for
/// state, flags and logging.
/// </summary>
public class MatterDriver : BOSCommon.Drivers.Common.IDriver
{
    #region Member Variables
    
    /// <summary>
    /// Shared with all three result handlers, so state they change on it is seen by the send checks
    /// here as well.
    /// </summary>
    private IBOSMatterServer matterServer;
    /// <summary>
    /// The WebSocket URL passed to the constructor; it is parsed into a Uri on every connection
    /// attempt, so a malformed value fails inside the loop and is retried.
    /// </summary>
    private string connectionString;
    
    #endregion

    #region Construction

    /// <summary>
    /// Links outgoing requests to incoming results by message id; the send path writes to it and
    /// the receive path reads from it.
    /// </summary>
    private readonly RequestResponseMapper _requestResponseMapper;
    private readonly SuccessResultHandler _successResultHandler;
    private readonly ErrorResultHandler _errorResultHandler;
    private readonly EventResultHandler _eventResultHandler;

    public MatterDriver(IBOSMatterServer bosMatterServer, string webSocketUrl)
    {
        matterServer = bosMatterServer;
        connectionString = webSocketUrl;

        _requestResponseMapper = new RequestResponseMapper();
        _successResultHandler = new SuccessResultHandler(matterServer);
        _errorResultHandler = new ErrorResultHandler(matterServer);
        _eventResultHandler = new EventResultHandler(matterServer);
    }
    #endregion

    #region WebSocket Connectivity

    private const int ReconnectDelaySeconds = 5;
    private ClientWebSocket _wsClient;
    private CancellationTokenSource _connectionCts;
    /// <summary>
    /// Allows one send at a time, since ClientWebSocket permits only one outstanding SendAsync; the
    /// receive loop and outside callers can both send.
    /// </summary>
    private readonly SemaphoreSlim _sendLock = new(1, 1);

    /// <summary>
    /// Starts the connection loop without awaiting it, so the returned task completes at once and
    /// says nothing about whether a connection was made. Connection state is reported through
    /// matterServer.ServerConnected and ServerDisconnected instead.
    /// </summary>
    public Task ConnectAsync()
    {
        _connectionCts = new();
        _ = WebSocketLoopAsync(_connectionCts.Token);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Stops the loop by cancelling its token; the loop's finally block then reports the disconnect
    /// and disposes the socket. Calling it when no loop was started, or twice, does nothing.
    /// </summary>
    public async Task DisconnectAsync()
    {
        if (_connectionCts != null)
        {
            await _connectionCts.CancelAsync();
            _connectionCts.Dispose();
            _connectionCts = null;
        }
    }

    /// <summary>
    /// Runs one connection per pass: wait for health, connect, receive until the socket ends, then
    /// clean up and wait five seconds. If WaitForHealthyAsync returns false, the pass still runs
    /// the finally block, so ServerDisconnected is called and the retry delay follows before health
    /// is checked again.
    /// </summary>
    private async Task WebSocketLoopAsync(CancellationToken ct)
    {
        while (!ct.IsCancellationRequested)
        {
            try
            {
                var healthy = await matterServer.WaitForHealthyAsync(ct);
                if (healthy)
                {
                    // A fresh client is made per attempt because a ClientWebSocket cannot be
                    // reconnected once it has been closed or has failed.
                    _wsClient = new ClientWebSocket();
                    _wsClient.Options.KeepAliveInterval = TimeSpan.FromSeconds(30);

                    await _wsClient.ConnectAsync(new Uri(connectionString), ct);
                    // Marks the server connected only after the handshake succeeds, so commands
                    // sent during the receive loop pass the Connected check in
                    // SendMatterCommandAsync.
                    matterServer.ServerConnected();

                    // Returns normally when the server sends a Close frame and throws on socket
                    // errors or cancellation; both lead to the same cleanup and retry.
                    await ReceiveLoopAsync(ct);
                }
            }
            catch (Exception ex)
            {
                // Errors caused by cancelling the loop are not logged, so DisconnectAsync produces
                // no error message.
                if (!ct.IsCancellationRequested)
                    matterServer.LogDeviceMessage(MessageType.Debug, "Matter Driver", $"WebSocket error: {ex.Message}, reconnecting in {ReconnectDelaySeconds} seconds.");
            }
            finally
            {
                matterServer.ServerDisconnected();
                // CloseOutputAsync is only valid while the socket is still open or has just
                // received the server's Close, so other states skip straight to Dispose. It uses
                // CancellationToken.None because the loop token may already be cancelled at this
                // point.
                if (_wsClient is { State: WebSocketState.Open or WebSocketState.CloseReceived })
                {
                    try { await _wsClient.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "Stopped", CancellationToken.None); }
                    catch (Exception ex) { matterServer.LogDeviceMessage(MessageType.Debug, "Matter Driver", "Error closing websocket: " + ex.Message); }
                }
                _wsClient?.Dispose();
                _wsClient = null;
            }

            if (!ct.IsCancellationRequested)
                await Task.Delay(TimeSpan.FromSeconds(ReconnectDelaySeconds), ct);
        }
    }

    /// <summary>
    /// Builds full messages from frames: with an 8192-byte buffer, a 20000-byte message arrives as
    /// 8192, 8192 and 3616 bytes, and only the last read has EndOfMessage set, so all 20000 bytes
    /// are handed on together.
    /// </summary>
    private async Task ReceiveLoopAsync(CancellationToken ct)
    {
        var buffer = new byte[8192];
        using var messageBuffer = new MemoryStream();

        while (!ct.IsCancellationRequested)
        {
            var result = await _wsClient.ReceiveAsync(new ArraySegment<byte>(buffer), ct);
            // A Close frame ends this loop normally; the caller then finds the state CloseReceived
            // and completes the close handshake.
            if (result.MessageType == WebSocketMessageType.Close) break;

            await messageBuffer.WriteAsync(buffer.AsMemory(0, result.Count), ct);

            if (result.EndOfMessage)
            {
                // Processing is awaited here, so messages are handled strictly in arrival order
                // and the next frame is not read until the handlers and any commands they send
                // have finished.
                await OnReceiveAsync(messageBuffer.ToArray());
                // SetLength(0) also moves the position back to zero, so the next message is
                // written from the start of the same stream.
                messageBuffer.SetLength(0); // reset for next message
            }
        }
    }
    #endregion

    #region Message Processing Functions

    /// <summary>
    /// Catches every exception from message handling and logs it, so a bad or unhandled message
    /// never ends the receive loop or the connection.
    /// </summary>
    private async Task OnReceiveAsync(byte[] data)
    {
        try
        {
            await HandleOnReceiveAsync(data);
        }
        catch (Exception exception)
        {
            LogReceiveMatterCommandError(exception);
        }
    }

    /// <summary>
    /// Decodes the bytes as UTF-8 JSON and dispatches on the message type; invalid JSON is logged
    /// and dropped without reaching the handlers or the receive error log.
    /// </summary>
    private async Task HandleOnReceiveAsync(byte[] data)
    {
        JObject jsonObject;
        try
        {
            jsonObject = JObject.Parse(Encoding.UTF8.GetString(data));
        }
        catch (Exception ex)
        {
            matterServer.LogDebugMessage(DebugLogSourceType.ServerToBOS, "Failed to parse incoming matter-server JSON payload.", ex.Message);
            return;
        }

        var messageType = jsonObject.GetMessageType();
        switch (messageType)
        {
            case WebsocketMessageType.ServerInfo:
                await HandleServerInfoMessageAsync(jsonObject);
                break;

            case WebsocketMessageType.Event:
                HandleEventMessage(jsonObject);
                break;

            case WebsocketMessageType.SuccessResult:
                await HandleSuccessResultMessageAsync(jsonObject);
                break;

            case WebsocketMessageType.ErrorResult:
                HandleErrorResultMessage(jsonObject);
                break;

            case WebsocketMessageType.Unknown:
                matterServer.LogDebugMessage(DebugLogSourceType.ServerToBOS, "Unknown message type received from matter controller.", jsonObject.ToString());
                break;
                
            default:
                matterServer.LogDebugMessage(DebugLogSourceType.ServerToBOS, "Unknown message type received from matter controller.", jsonObject.ToString());
                break;
        }
    }

    /// <summary>
    /// Stores the server info first, then compares its schema versions with 13, the highest schema
    /// this client handles. For example, a server whose minimum supported version is 14 is flagged
    /// incompatible, while a server at version 15 with minimum 10 only gets a debug note. In both
    /// cases the start-up commands are still sent.
    /// </summary>
    private async Task HandleServerInfoMessageAsync(JObject jsonObject)
    {
        var serverInfo = jsonObject.To<ServerInfoMessage>();
        matterServer.SetServerInfo(serverInfo);

        // Schema compatibility checks
        if (serverInfo.MinSupportedSchemaVersion > 13)
        {
            // This method only clears the flag; it never sets it back to true.
            matterServer.SchemaCompatible = false;
            matterServer.LogDeviceMessage(MessageType.Warning, "Matter Driver",
                $"Schema incompatibility: server requires minimum version {serverInfo.MinSupportedSchemaVersion}, client supports up to {13}.");
        }

        if (serverInfo.SchemaVersion > 13)
        {
            matterServer.LogDeviceMessage(MessageType.Debug, "Matter Driver",
                $"Server schema version {serverInfo.SchemaVersion} is newer than client maximum {13}. Some features may be unavailable.");
        }

        await SendInitialCommandsAsync(serverInfo);
    }

    /// <summary>
    /// Sends the start-up commands one after another, each awaited only until it is written to the
    /// socket, not until its result arrives. Results come back later through the receive loop once
    /// this method returns.
    /// </summary>
    private async Task SendInitialCommandsAsync(ServerInfoMessage serverInfo)
    {
        await StartListeningAsync();
        await GetVendorNamesAsync(null);
        await matterServer.ApplyServerLogLevelsAsync();

        await SetDefaultFabricLabelAsync(matterServer.FabricLabel);

        // Checked here because GetNetworkTopologyAsync requires schema 13; a server at version 12
        // skips it quietly instead of producing an insufficient-schema warning from
        // SendMatterCommandAsync.
        if (serverInfo.SchemaVersion >= 13)
        {
            await GetNetworkTopologyAsync();
        }
        
        // The property pattern is false for a null serverInfo as well as for true, so cached
        // credentials are only tried when the server explicitly reports none set.
        if (serverInfo is { WifiCredentialsSet: false })
        {
            await matterServer.TryUseCachedWifiCredentialsAsync();
        }
            
        if (serverInfo is { ThreadCredentialsSet: false })
        {
            await matterServer.TryUseCachedThreadCredentialsAsync();
        }
    }

    private void HandleEventMessage(JObject jsonObject)
    {
        var eventMessage = jsonObject.To<EventMessage>();
        if (eventMessage == null)
        {
            matterServer.LogDebugMessage(DebugLogSourceType.ServerToBOS, "Failed to parse event message.", jsonObject.ToString());
            return;
        }

        _eventResultHandler.HandleEvent(eventMessage);
    }

    /// <summary>
    /// Looks up the request that produced this result by its id; results with no matching request
    /// are logged and dropped.
    /// </summary>
    private async Task HandleSuccessResultMessageAsync(JObject jsonObject)
    {
        var successMessage = jsonObject.To<SuccessResultMessage>();
        if (successMessage == null)
        {
            matterServer.LogDebugMessage(DebugLogSourceType.ServerToBOS, "Failed to parse success message.", jsonObject.ToString());
            return;
        }

        var commandMessage = _requestResponseMapper.GetRequestFromResponse(successMessage.MessageId);
        if (commandMessage == null)
        {
            matterServer.LogDebugMessage(DebugLogSourceType.ServerToBOS,
                $"Could not find request for success response (Id: {successMessage.MessageId}).", jsonObject.ToString());
            return;
        }

        // Parse and handle success messages.
        _successResultHandler.HandleMessage(successMessage, commandMessage);

        // Follow-up commands run only after a success, so in SetAclAndBindAsync the binding is
        // sent only if the ACL write succeeded. An error result goes to HandleErrorResultMessage,
        // which sends nothing further.
        if (commandMessage.OnSuccessCommand != null)
        {
            await SendMatterCommandAsync(commandMessage.OnSuccessCommand);
        }
    }

    /// <summary>
    /// Mirrors the success path but never sends a follow-up command.
    /// </summary>
    private void HandleErrorResultMessage(JObject jsonObject)
    {
        var errorMessage = jsonObject.To<ErrorResultMessage>();
        if (errorMessage == null)
        {
            matterServer.LogDebugMessage(DebugLogSourceType.ServerToBOS, "Failed to parse error message.", jsonObject.ToString());
            return;
        }

        var commandMessage = _requestResponseMapper.GetRequestFromResponse(errorMessage.MessageId);
        if (commandMessage == null)
        {
            matterServer.LogDebugMessage(DebugLogSourceType.ServerToBOS,
                $"Could not find request for error response (Id: {errorMessage.MessageId}).", jsonObject.ToString());
            return;
        }

        _errorResultHandler.HandleMessage(errorMessage, commandMessage);
    }
    #endregion

    #region Matter Commands
    // The following function allow interactions with the physical Matter controllers and/or devices.

    public async Task DiscoverCommissionableNodesAsync()
    {
        var command = new CommandMessage(
            _requestResponseMapper.GenerateRequestId(), 
            "discover"
        );

        // Requires schema 7 on both client and server; otherwise SendMatterCommandAsync logs a
        // warning and sends nothing.
        await SendMatterCommandAsync(command, 7);
    }

    public async Task InterviewNodeAsync(ulong nodeId)
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        var args = new Dictionary<string, object>
        {
            {"node_id", nodeId}
        };
        var command = new CommandMessage(
            messageId, 
            "interview_node",
            args
        );

        await SendMatterCommandAsync(command);
    }

    /// <summary>
    /// Every argument, including a null discriminator, is placed in the dictionary, so the key is
    /// always passed to the JSON builder.
    /// </summary>
    public async Task OpenCommissioningWindowAsync(
        ulong nodeId,
        int timeout = 300,
        int iteration = 1000,
        int option = 1,
        int? discriminator = null
    )
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        var args = new Dictionary<string, object>
        {
            {"node_id", nodeId},
            {"timeout", timeout},  
            {"iteration", iteration},
            {"option", option},
            {"discriminator", discriminator}
        };
        var command = new CommandMessage(
            messageId, 
            "open_commissioning_window",
            args
        );
        
        await SendMatterCommandAsync(command);
    }

    public async Task CommissionWithCodeAsync(
        int commissionAttemptId,
        string code,
        bool networkOnly
    )
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        var args = new Dictionary<string, object> 
        { 
            {"code", code}, // This is the pairing code for a device
            {"network_only", networkOnly},
            {"commission_attempt_id", commissionAttemptId}
        }; 
        var command = new CommandMessage(
            messageId, 
            "commission_with_code",
            args
        );

        // Schema 6 is required only for network-only commissioning; with networkOnly false the
        // command has no schema check.
        await SendMatterCommandAsync(command, networkOnly ? 6 : null);
    }
    
    public async Task CommissionOnNetworkAsync(
        int commissionAttemptId, 
        int setupPinCode,
        string ipAddress
    )
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        var args = new Dictionary<string, object> 
        { 
            {"setup_pin_code", setupPinCode},
            {"ip_addr", ipAddress},
            {"commission_attempt_id", commissionAttemptId}
        };
        var command = new CommandMessage(
            messageId, 
            "commission_on_network",
            args
        );

        // Schema 6 is required only when an IP address is given; a null or empty address sends the
        // command with no schema check.
        await SendMatterCommandAsync(command, string.IsNullOrEmpty(ipAddress) ? null : 6);
    }

    public async Task RemoveNodeAsync(ulong nodeId)
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        var args = new Dictionary<string, object>
        {
            {"node_id", nodeId}
        };
        var command = new CommandMessage(
            messageId, 
            "remove_node",
            args
        );

        await SendMatterCommandAsync(command);
    }
    
    public async Task SetThreadDatasetAsync(string dataset)
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        var args = new Dictionary<string, object>
        {
            {"dataset", dataset}
        };
        var command = new CommandMessage(
            messageId, 
            "set_thread_dataset",
            args
        );

        await SendMatterCommandAsync(command);
    }

    public async Task SetWifiCredentialsAsync(string ssid, string credentials)
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        var args = new Dictionary<string, object>
        {
            {"ssid", ssid},
            {"credentials", credentials}
        };
        var command = new CommandMessage(
            messageId,
            "set_wifi_credentials",
            args
        );

        await SendMatterCommandAsync(command);
    }

    /// <summary>
    /// Sent first in the start-up sequence, ahead of the other start-up commands.
    /// </summary>
    public async Task StartListeningAsync()
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        var command = new CommandMessage(
            messageId, 
            "start_listening"
        );

        await SendMatterCommandAsync(command);
    }
    
    public async Task ReadAttributeAsync(ulong nodeId, string attributePath)
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        var attributes = new Dictionary<string, object>
        {
            {"node_id", nodeId},
            {"attribute_path", attributePath}
        };
        var command = new CommandMessage(
            messageId, 
            "read_attribute",
            attributes
        );

        // Attribute reads and writes both require schema 4.
        await SendMatterCommandAsync(command, 4);
    }
    
    public async Task WriteAttributeAsync(ulong nodeId, string attributePath, object value)
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        var attributes = new Dictionary<string, object>
        {
            {"node_id", nodeId},
            {"attribute_path", attributePath},
            {"value", value}
        };
        var command = new CommandMessage(
            messageId, 
            "write_attribute",
            attributes
        );

        await SendMatterCommandAsync(command, 4);
    }
    
    /// <summary>
    /// The start-up sequence calls this with null, so the filter_vendors key is present with a null
    /// value.
    /// </summary>
    public async Task GetVendorNamesAsync(List<int> filterVendors = null)
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        var attributes = new Dictionary<string, object>
        {
            {"filter_vendors", filterVendors}
        };

        var command = new CommandMessage(
            messageId,
            "get_vendor_names",
            attributes
        );

        await SendMatterCommandAsync(command, 3);
    }

    public async Task PingNodeAsync(ulong nodeId)
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        var attributes = new Dictionary<string, object>
        {
            {"node_id", nodeId}
        };

        var command = new CommandMessage(
            messageId,
            "ping_node",
            attributes
        );

        await SendMatterCommandAsync(command);
    }

    public async Task GetNodeIPAddressesAsync(ulong nodeId, bool preferCache = true, bool scoped = false)
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        var attributes = new Dictionary<string, object>
        {
            {"node_id", nodeId},
            {"prefer_cache", preferCache},
            {"scoped", scoped}
        };

        var command = new CommandMessage(
            messageId,
            "get_node_ip_addresses",
            attributes
        );

        // Requires schema 8.
        await SendMatterCommandAsync(command, 8);
    }

    public async Task GetNodesAsync(bool onlyAvailable = false)
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        var attributes = new Dictionary<string, object>
        {
            {"only_available", onlyAvailable}
        };

        var command = new CommandMessage(messageId, "get_nodes", attributes);

        await SendMatterCommandAsync(command);
    }

    public async Task GetNodeAsync(ulong nodeId)
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        var attributes = new Dictionary<string, object>
        {
            {"node_id", nodeId}
        };
        
        var command = new CommandMessage(messageId, "get_node", attributes);

        await SendMatterCommandAsync(command);
    }

    public async Task GetServerInfoAsync()
    {
        var command = new CommandMessage(
            _requestResponseMapper.GenerateRequestId(), 
            "server_info"
        );

        await SendMatterCommandAsync(command);
    }
    
    public async Task GetServerDiagnosticsAsync()
    {
        var command = new CommandMessage(
            _requestResponseMapper.GenerateRequestId(), 
            "diagnostics"
        );

        await SendMatterCommandAsync(command);
    }

    public async Task GetThreadBorderRoutersAsync()
    {
        var command = new CommandMessage(
            _requestResponseMapper.GenerateRequestId(),
            "get_thread_border_routers"
        );

        // Thread border router, Thread diagnostics, fabric label and ICD commands all require
        // schema 12.
        await SendMatterCommandAsync(command, 12);
    }

    public async Task GetThreadDiagnosticsAsync(bool force = false)
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        var attributes = new Dictionary<string, object>
        {
            {"force", force}
        };

        var command = new CommandMessage(
            messageId,
            "get_thread_diagnostics",
            attributes
        );

        await SendMatterCommandAsync(command, 12);
    }

    public async Task GetNetworkTopologyAsync(bool refresh = false)
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        var attributes = new Dictionary<string, object>
        {
            {"refresh", refresh}
        };

        var command = new CommandMessage(
            messageId,
            "get_network_topology",
            attributes
        );

        // Requires schema 13, the same value HandleServerInfoMessageAsync compares against before
        // calling this during start-up.
        await SendMatterCommandAsync(command, 13);
    }

    /// <summary>
    /// Sends enum names in lower case, so MatterServerLogLevel.Debug becomes "debug"; the file
    /// level defaults to Debug when omitted.
    /// </summary>
    public async Task SetLogLevelAsync(MatterServerLogLevel consoleLevel, MatterServerLogLevel fileLevel = MatterServerLogLevel.Debug)
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        var attributes = new Dictionary<string, object>
        {
            {"console_loglevel", consoleLevel.ToString().ToLowerInvariant()},
            {"file_loglevel", fileLevel.ToString().ToLowerInvariant()}
        };

        var command = new CommandMessage(
            messageId,
            "set_loglevel",
            attributes
        );

        await SendMatterCommandAsync(command);
    }

    public async Task CheckNodeUpdateAsync(ulong nodeId)
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        var attributes = new Dictionary<string, object>
        {
            {"node_id", nodeId}
        };

        var command = new CommandMessage(
            messageId,
            "check_node_update",
            attributes
        );

        await SendMatterCommandAsync(command);
    }

    public async Task UpdateNodeAsync(ulong nodeId, int softwareVersion)
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        var attributes = new Dictionary<string, object>
        {
            {"node_id", nodeId},
            {"software_version", softwareVersion}
        };

        var command = new CommandMessage(
            messageId,
            "update_node",
            attributes
        );

        await SendMatterCommandAsync(command);
    }

    public async Task SetDefaultFabricLabelAsync(string label)
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        var attributes = new Dictionary<string, object>
        {
            {"label", label}
        };

        var command = new CommandMessage(
            messageId,
            "set_default_fabric_label",
            attributes
        );

        // Requires schema 11; it is also sent during start-up with matterServer.FabricLabel.
        await SendMatterCommandAsync(command, 11);
    }

    public async Task GetFabricLabelAsync()
    {
        var command = new CommandMessage(
            _requestResponseMapper.GenerateRequestId(),
            "get_fabric_label"
        );

        await SendMatterCommandAsync(command, 12);
    }

    public async Task GetIcdStateAsync(ulong nodeId)
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        var attributes = new Dictionary<string, object>
        {
            {"node_id", nodeId}
        };

        var command = new CommandMessage(
            messageId,
            "get_icd_state",
            attributes
        );

        await SendMatterCommandAsync(command, 12);
    }

    public async Task RegisterIcdAsync(ulong nodeId, bool allowMultiAdmin = false)
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        var attributes = new Dictionary<string, object>
        {
            {"node_id", nodeId},
            {"allow_multi_admin", allowMultiAdmin}
        };

        var command = new CommandMessage(
            messageId,
            "register_icd",
            attributes
        );

        await SendMatterCommandAsync(command, 12);
    }

    public async Task UnregisterIcdAsync(ulong nodeId, bool force = false)
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        var attributes = new Dictionary<string, object>
        {
            {"node_id", nodeId},
            {"force", force}
        };

        var command = new CommandMessage(
            messageId,
            "unregister_icd",
            attributes
        );

        await SendMatterCommandAsync(command, 12);
    }

    public async Task ResyncIcdAsync(ulong nodeId)
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        var attributes = new Dictionary<string, object>
        {
            {"node_id", nodeId}
        };

        var command = new CommandMessage(
            messageId,
            "resync_icd",
            attributes
        );

        await SendMatterCommandAsync(command, 12);
    }

    /// <summary>
    /// Builds two commands but sends only the ACL one; the binding command rides on it as
    /// OnSuccessCommand and is sent by HandleSuccessResultMessageAsync once the ACL result arrives.
    /// Its id is generated now but registered with the mapper only when it is actually sent. The
    /// ACL goes to targetNodeId and the bindings to bindingNodeId.
    /// </summary>
    public async Task SetAclAndBindAsync(
        ulong bindingNodeId,
        ushort bindingNodeEndpointId,
        ulong targetNodeId, 
        List<AccessControlEntryObject> aclEntry, 
        List<TargetObject> bindings
    )
    {
        var setAclMessageId = _requestResponseMapper.GenerateRequestId();
        var aclAttributes = new Dictionary<string, object>()
        {
            { "node_id", targetNodeId },
            { "entry", aclEntry }
        };
        var aclCommand = new CommandMessage(
            setAclMessageId,
            "set_acl_entry",
            aclAttributes
        );
        
        var setBindingsMessageId = _requestResponseMapper.GenerateRequestId();
        var bindingsAttributes = new Dictionary<string, object>()
        {
            { "node_id", bindingNodeId },
            { "endpoint", bindingNodeEndpointId },
            { "bindings", bindings }
        };
        var bindingsCommand = new CommandMessage(
            setBindingsMessageId,
            "set_node_binding",
            bindingsAttributes
        );

        aclCommand.OnSuccessCommand = bindingsCommand;

        await SendMatterCommandAsync(aclCommand);
    }

    public async Task SetAclEntryAsync(ulong nodeId, List<AccessControlEntryObject> entry)
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        var attributes = new Dictionary<string, object>()
        {
            { "node_id", nodeId },
            { "entry", entry }
        };
        var command = new CommandMessage(
            messageId,
            "set_acl_entry",
            attributes
        );

        await SendMatterCommandAsync(command);
    }

    public async Task SetNodeBindingAsync(ulong nodeId, ushort endpointId, List<TargetObject> bindings)
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        var attributes = new Dictionary<string, object>()
        {
            { "node_id", nodeId },
            { "endpoint", endpointId },
            { "bindings", bindings }
        };
        var command = new CommandMessage(
            messageId,
            "set_node_binding",
            attributes
        );

        await SendMatterCommandAsync(command);
    }

    /// <summary>
    /// A node id takes precedence: when both nodeId and groupId are given, only the node branch
    /// runs. If both are null, the command is sent with an empty argument dictionary.
    /// </summary>
    public async Task SendDeviceCommandAsync(ulong? nodeId, ushort? groupId, ushort endpointId, ClusterId clusterId, string innerCommandName, object payload, int? timedRequestTimeoutMs = null, int? interactionTimeoutMs = null)
    {
        var messageId = _requestResponseMapper.GenerateRequestId();
        // The cast requires ObjectToDictionary to return a Dictionary<string, object>; any other
        // result type throws here, before any argument is built and outside the logging in
        // SendMatterCommandAsync.
        Dictionary<string, object> payloadDict = (Dictionary<string, object>)MatterJsonHelper.ObjectToDictionary(payload);

        var attributes = new Dictionary<string, object>();
        if (nodeId != null)
        {
            attributes["node_id"] = nodeId;
            attributes["endpoint_id"] = endpointId;
            attributes["cluster_id"] = clusterId;
            attributes["command_name"] = innerCommandName;
            attributes["payload"] = payloadDict;

            // The timed request timeout is added only for node-addressed commands;
            // interactionTimeoutMs is not placed in the arguments.
            if (timedRequestTimeoutMs != null)
            {
                attributes["timed_request_timeout_ms"] = timedRequestTimeoutMs.Value;
            }
        }
        else if (groupId != null)
        {
            // Group commands reuse the node_id key for the group id and carry no endpoint_id.
            attributes["node_id"] = groupId; // Group
            attributes["payload"] = payloadDict;
            attributes["cluster_id"] = clusterId;
            attributes["command_name"] = innerCommandName;
        }

        var command = new CommandMessage(messageId, "device_command", attributes);
        await SendMatterCommandAsync(command);
    }

    #endregion

    #region Interface functions
    /// <summary>
    /// Checks run in a fixed order, enabled, then connected, then schema, and the first failure
    /// decides which message is logged. Every failure, including send errors and timeouts, is
    /// caught and logged here, so callers' tasks complete normally and they cannot tell whether the
    /// command went out.
    /// </summary>
    private async Task SendMatterCommandAsync(CommandMessage matterCommandMessage, int? requiredSchema = null)
    {
        try
        {
            if (!matterServer.Enabled)
            {
                throw new MatterServerDisabledException();
            }

            if (!matterServer.Connected)
            {
                throw new MatterServerNotConnectedException();
            }

            if (!IsSchemaValid(requiredSchema))
            {
                throw new MatterInvalidSchemaException(
                    $"Invalid schema for command {matterCommandMessage.Command}, required: {requiredSchema}, client supports up to: {matterServer.BosClientSchemaVersion}, server supports up to: {matterServer.ServerSchemaVersion}.");
            }

            // The request is recorded before sending so that a reply handled on the receive loop
            // can already find it; requests that fail the checks above are never recorded.
            _requestResponseMapper.AddRequest(matterCommandMessage.MessageId, matterCommandMessage);
            var matterCommand = MatterJsonHelper.AssembleJsonPackage(matterCommandMessage);
            await SendAsync(matterCommand);
        }
        catch (Exception exception)
        {
            LogSendMatterCommandError(exception);
        }
    }
    
    /// <summary>
    /// Checks the socket state again because it can drop between the Connected check and this call.
    /// The lock is awaited without a timeout, and only the send itself is limited to 10 seconds; a
    /// timeout throws OperationCanceledException, which is logged as a timed-out send.
    /// </summary>
    private async Task SendAsync(string json)
    {
        if (_wsClient?.State != WebSocketState.Open)
            throw new MatterServerNotConnectedException();

        var data = Encoding.UTF8.GetBytes(json);

        await _sendLock.WaitAsync();
        try
        {
            using var sendCts = new CancellationTokenSource(TimeSpan.FromSeconds(10));
            await _wsClient.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Text, true, sendCts.Token);
        }
        finally
        {
            _sendLock.Release();
        }
    }

    /// <summary>
    /// Maps the exception type to a log level and text; the first matching arm wins, and any
    /// unlisted type is logged as a warning with the generic text. The exception itself is passed
    /// along with the message.
    /// </summary>
    private void LogSendMatterCommandError(Exception ex)
    {
        (MessageType messageType, string messageText) = ex switch
        {
            MatterInvalidSchemaException _ => (MessageType.Warning, "Insufficient Matter schema version for command."),
            MatterServerNotConnectedException _ => (MessageType.Debug, "Matter server is not connected."),
            MatterServerDisabledException _ => (MessageType.Warning, "Matter server is disabled."),
            OperationCanceledException _ => (MessageType.Debug, "Timed out sending a ws command to Matter server."),
            _ => (MessageType.Warning, "Unhandled exception with SendMatterCommand.")
        };

        matterServer.LogDeviceMessage(messageType, "Matter Driver", messageText, ex);
    }

    /// <summary>
    /// Used for any exception escaping message handling; the listed types are logged at Debug or
    /// Warning, and anything else falls to the generic warning.
    /// </summary>
    private void LogReceiveMatterCommandError(Exception ex)
    {
        (MessageType messageType, string messageText) = ex switch
        {
            MatterObjectSerializationException _ => (MessageType.Warning, "Exception deserializing json to an object."),
            CommandMessageArgumentReadException _ => (MessageType.Warning, "Exception reading CommandMessage argument."),
            MatterUnknownClusterSuccessResultException _ => (MessageType.Debug, "Exception processing cluster success response."),
            MatterUnknownClusterErrorResultException _ => (MessageType.Debug, "Exception processing cluster error response."),
            MatterUnknownClusterEventException _ => (MessageType.Debug, "Exception processing cluster event message."),
            MatterUnknownSuccessResultException _ => (MessageType.Debug, "Exception processing success response."),
            MatterUnknownErrorResultException _ => (MessageType.Debug, "Exception processing error response."),
            MatterUnknownEventException _ => (MessageType.Debug, "Exception processing event message."),
            MatterUnknownAttributeException _ => (MessageType.Debug, "Exception setting attribute."),
            MatterClusterNotFoundInBosException _ => (MessageType.Debug, "Exception finding Matter cluster in BOS."),
            MatterEndpointNotFoundInBosException _ => (MessageType.Debug, "Exception finding Matter endpoint in BOS."),
            MatterNodeNotFoundInBosException _ => (MessageType.Debug, "Exception finding Matter node in BOS."),
            MatterDuplicateNodeInBosException _ => (MessageType.Debug, "Duplicate Matter node found in BOS."),
            _ => (MessageType.Warning, "Unhandled exception in OnReceive.")
        };

        matterServer.LogDeviceMessage(messageType, "Matter Driver", messageText, ex);
    }
    
    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, a null requirement always passes; otherwise it
    /// must not exceed either version. For example, requiring 12 with client 13 and server 11
    /// fails, while requiring 4 with both at 13 passes.
    /// </summary>
    private bool IsSchemaValid(int? requireSchema)
    {
        return requireSchema == null || requireSchema <= matterServer.BosClientSchemaVersion && requireSchema <= matterServer.ServerSchemaVersion;
    }
    #endregion
}
