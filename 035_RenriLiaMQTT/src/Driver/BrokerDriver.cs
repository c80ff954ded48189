/*
 * Hosts an MQTT broker on MQTTnet's MqttServer, configured from an MQTT device object, and reports
 * the broker's lifecycle, client connections and intercepted publishes back to that device. The
 * constructor builds the server options, creates the server, optionally wires retained-message
 * persistence through RetainedMessageHandler, and subscribes the handlers below to server events.
 * ConnectAsync and DisconnectAsync only start and stop the server. The device learns of the result
 * through the started and stopped events, or through ConnectionError when the call throws.
 */
using BOSCommon.Drivers.Common;
using BOSCommon.Log.Data;
using BOSCommon.Tools;
using RenriLia.MQTT.Common;
using MQTTnet;
using MQTTnet.Protocol;
using MQTTnet.Server;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace RenriLia.MQTT.Driver
{
    public class BrokerDriver : IDriver
    {
        private readonly MqttFactory _factory;
        private MQTT _mqttDevice;
        private readonly MqttServer _mqttServer;
        /// <summary>
        /// These expression-bodied properties read the device on every access, so each connection
        /// is validated against the device's current settings rather than values captured at
        /// construction.
        /// </summary>
        private bool _withUserPass => _mqttDevice.EnabledAuthentication;
        private bool _withIdRestriction => _mqttDevice.UseClientIdRestriction;
        private string _username => _mqttDevice.BrokerUsername;
        private string _password => _mqttDevice.BrokerPassword;
        private int _idLengthRestriction => _mqttDevice.ClientIdLength;

        public BrokerDriver(MQTT device, IPAddress boundAddress = null)
        {
            _mqttDevice = device;
            _factory = new MqttFactory();

            MqttServerOptionsBuilder o = new MqttServerOptionsBuilder();
            if (_mqttDevice.UseInternalBroker)
            {
                o.WithPersistentSessions();
                o.Build().TlsEndpointOptions.ReuseAddress = true;
            };
            _ = o.WithDefaultEndpoint()
                .WithDefaultEndpointPort(_mqttDevice.BrokerPort);

            if (boundAddress != null)
            {
                bool isIpV6 = boundAddress.AddressFamily == AddressFamily.InterNetworkV6;
                _ = o.WithDefaultEndpointBoundIPAddress(isIpV6 ? IPAddress.None : boundAddress)
                     .WithDefaultEndpointBoundIPV6Address(isIpV6 ? boundAddress : IPAddress.None);
            }

            _mqttServer = _factory.CreateMqttServer(o.Build());

            // Retained messages go through RetainedMessageHandler only when both the
            // internal-broker and store flags are set.
            if (_mqttDevice.UseInternalBroker && _mqttDevice.StoreRetainedMessages)
            {
                _mqttServer.LoadingRetainedMessageAsync += async e =>
                {
                    // The cast requires the loaded collection to be a
                    // List<MqttApplicationMessage>; any other collection type makes it throw
                    // InvalidCastException.
                    e.LoadedRetainedMessages = (List<MqttApplicationMessage>)await RetainedMessageHandler.LoadRetainedMessagesAsync();
                };

                _mqttServer.RetainedMessageChangedAsync += async e =>
                {
                    await RetainedMessageHandler.SaveRetainedMessagesAsync(e.StoredRetainedMessages);
                };

                _mqttServer.RetainedMessagesClearedAsync += async _ =>
                {
                    await RetainedMessageHandler.DeleteRetainedMessages();
                };
            }

            // Start and Stop run from the server's own started and stopped events, which is how a
            // successful ConnectAsync or DisconnectAsync reaches the device.
            _mqttServer.StartedAsync += (async e => { await Start(); });
            _mqttServer.StoppedAsync += (async e => { await Stop(); });
            _mqttServer.ClientDisconnectedAsync += (async e => { await OnClientDisconnected(e); });
            _mqttServer.InterceptingPublishAsync += (async e => { await OnMessageReceived(e); });
            _mqttServer.ClientConnectedAsync += (async e => { await OnClientConnected(e); });
            _mqttServer.ValidatingConnectionAsync += (async e => { await ConnectionValidator(e); });
        }

        public async Task ConnectAsync()
        {
            try { await _mqttServer.StartAsync(); }
            catch (Exception ex)
            { ConnectionError(ex); }
        }
        public async Task DisconnectAsync()
        {
            // The null check means a server that was never created counts as already stopped.
            try { if (_mqttServer != null) await _mqttServer.StopAsync(); }
            catch (Exception ex)
            {
                _mqttDevice.WriteDebug(DebugLogSourceType.Error, ex.ToString());
                ConnectionError(ex);
            }
        }

        #region Event Handler
        /// <summary>
        /// When neither flag is set, every connection is accepted unchanged. When both are set, the
        /// client ID check runs second, so a client failing both checks ends with
        /// ClientIdentifierNotValid. For example, with ClientIdLength 8 and ID "abc" (length 3),
        /// the connection is rejected.
        /// </summary>
        public Task ConnectionValidator(ValidatingConnectionEventArgs connection)
        {
            if (_withUserPass && !_withIdRestriction)
            {
                if (connection.UserName != _username ||
                    connection.Password != _password)
                { connection.ReasonCode = MqttConnectReasonCode.BadUserNameOrPassword; }
            }
            else if (!_withUserPass && _withIdRestriction)
            {
                // This sets a minimum ID length only; an ID exactly as long as the limit passes.
                if (connection.ClientId.Length < _idLengthRestriction)
                { connection.ReasonCode = MqttConnectReasonCode.ClientIdentifierNotValid; }
            }
            else if (_withUserPass && _withIdRestriction)
            {
                if (connection.UserName != _username ||
                    connection.Password != _password)
                { connection.ReasonCode = MqttConnectReasonCode.BadUserNameOrPassword; }
                if (connection.ClientId.Length < _idLengthRestriction)
                { connection.ReasonCode = MqttConnectReasonCode.ClientIdentifierNotValid; }
            }
            return Task.CompletedTask;
        }
        public Task Start()
        {
            _mqttDevice.ConnectionEstablished();
            return Task.CompletedTask;
        }
        public Task Stop()
        {
            _mqttDevice.ConnectionDropped();
            return Task.CompletedTask;
        }
        private Task OnClientConnected(ClientConnectedEventArgs e)
        {
            _mqttDevice.OnClientConnected(e.ClientId);
            return Task.CompletedTask;
        }
        public Task OnClientDisconnected(ClientDisconnectedEventArgs e)
        {
            _mqttDevice.OnClientDisconnected(e.ClientId);
            return Task.CompletedTask;
        }
        public Task OnMessageReceived(InterceptingPublishEventArgs e)
        {
            // The payload is turned into text only for the debug log, while the device receives
            // the untouched message together with the sender's client ID.
            string messageAsString = e.ApplicationMessage.ConvertPayloadToString();
            _mqttDevice.WriteDebug(DebugLogSourceType.Receive, e.ApplicationMessage.Topic, messageAsString);
            _mqttDevice.OnMessageReceived(e.ClientId, e.ApplicationMessage);
            return Task.CompletedTask;
        }
        /// <summary>
        /// Both start and stop failures report the exception and mark the connection as dropped,
        /// even when stopping was the call that failed.
        /// </summary>
        protected void ConnectionError(Exception ex)
        {
            _mqttDevice.DeviceException("[ErrorConnecting]", ex);
            _mqttDevice.ConnectionDropped();
        }
        #endregion
    }
}
