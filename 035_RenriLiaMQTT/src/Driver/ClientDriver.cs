/*
 * Connects one MQTT client device to a broker through an MQTTnet managed client, and forwards
 * connection changes and received messages back to that device. ConnectAsync builds the connection
 * options from the device and its parent's settings and starts the managed client. The library's
 * event handlers then report connects, failures and drops, and may schedule an extra reconnect.
 * Subscriptions pass through a queue guarded by one semaphore, so only one subscribe request is
 * waiting for its broker result at a time. The SubscriptionsChanged handler marks topics as
 * subscribed, completes any waiting callers and starts the next queued subscription.
 */
using BOSCommon.Drivers.Common;
using RenriLia.MQTT.Common;
using MQTTnet;
using MQTTnet.Client;
using MQTTnet.Extensions.ManagedClient;
using MQTTnet.Formatter;
using MQTTnet.Protocol;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace RenriLia.MQTT.Driver
{
    public class ClientDriver : IDriver
    {
        private readonly Client _mqttDevice;
        private readonly MqttFactory _factory;
        private readonly IManagedMqttClient _mqttClient;

        /// <summary>
        /// Set while a start is in progress so that repeated ConnectAsync calls do nothing; it is
        /// cleared by the connect, failure, disconnect and error paths.
        /// </summary>
        private bool _connecting;
        /// <summary>
        /// The pending delayed reconnect started by OnDisconnected, if any; at most one is created
        /// while an earlier one is still running.
        /// </summary>
        private Task _reconnectionTask;
        private CancellationTokenSource _reconnectionCancellationTokenSource;

        /// <summary>
        /// Subscriptions waiting their turn, in order; a subscription appears at most once here and
        /// is never here while it is active.
        /// </summary>
        private readonly Queue<Subscription> _topicsToSubscribe = [];
        /// <summary>
        /// Waiters from AddSubscriptionAsync, one shared source per subscription; entries outlive
        /// queue resets, so a waiter survives a reconnect.
        /// </summary>
        private readonly Dictionary<Subscription, TaskCompletionSource<bool>> _subscriptionCompletionSources = [];
        private readonly SemaphoreSlim _subscriptionSemaphore = new(1, 1);
        /// <summary>
        /// The one subscription whose broker result is still awaited; while it is non-null,
        /// TrySubscribeNextAsync starts nothing new.
        /// </summary>
        private Subscription _activeSubscription;

        public ClientDriver(Client client)
        {
            _mqttDevice = client;

            _factory = new MqttFactory();
            _mqttClient = _factory.CreateManagedMqttClient();

            // The handlers forward to instance methods and share this object's state with the
            // library's event callbacks.
            _mqttClient.ConnectedAsync += async e => await OnConnectedAsync(e);
            _mqttClient.ConnectingFailedAsync += async e => await OnConnectingFailed(e);
            _mqttClient.DisconnectedAsync += async e => await OnDisconnected(e);
            _mqttClient.ApplicationMessageReceivedAsync += async e => await OnMessageReceived(e);
            _mqttClient.SubscriptionsChangedAsync += async e => await OnSubscriptionsChangedAsync(e);
        }

        public Task ConnectAsync()
        {
            // A second call during a start returns at once instead of starting the managed client
            // twice.
            if (_connecting) return Task.CompletedTask;
            _connecting = true;

            try
            {
                // With no parent there are no broker settings, so nothing is started.
                if (_mqttDevice?.MQTTParent == null)
                {
                    return Task.CompletedTask;
                }
                var mqttVersion = _mqttDevice.MQTTVersion;

                var optionBuilder = new MqttClientOptionsBuilder()
                    .WithClientId(_mqttDevice.ClientId)
                    .WithCredentials(_mqttDevice.Username, _mqttDevice.Password)
                    .WithCleanSession(_mqttDevice.CleanSession)
                    .WithProtocolVersion(mqttVersion);

                // The internal broker setting picks the host and port: the parent's broker
                // address, or else the client's own address.
                if (_mqttDevice.MQTTParent.UseInternalBroker)
                {
                    optionBuilder.WithTcpServer(_mqttDevice.MQTTParent.BrokerIpAddress, _mqttDevice.MQTTParent.BrokerPort, AddressFamily.Unspecified);
                }
                else
                {
                    optionBuilder.WithTcpServer(_mqttDevice.HostAddress, _mqttDevice.Port, AddressFamily.Unspecified);
                }

                // The account is chosen the same way, the parent's broker account or the client's
                // own, and this replaces the pair set in the builder chain above.
                if (_mqttDevice.MQTTParent.UseInternalBroker)
                {
                    optionBuilder.WithCredentials(_mqttDevice.MQTTParent.BrokerUsername, _mqttDevice.MQTTParent.BrokerPassword);
                }
                else
                {
                    optionBuilder.WithCredentials(_mqttDevice.Username, _mqttDevice.Password);
                }

                // Zero is passed through as a zero period; a negative value leaves the library
                // default in place.
                if (_mqttDevice.KeepAlive >= 0)
                {
                    optionBuilder.WithKeepAlivePeriod(TimeSpan.FromSeconds(_mqttDevice.KeepAlive));
                }

                // TLS applies only to external brokers, and is fixed to TLS 1.2.
                if (!_mqttDevice.MQTTParent.UseInternalBroker && _mqttDevice.SslTls) optionBuilder.WithTlsOptions(o =>
                    {
                        o.UseTls(true);
                        o.WithSslProtocols(SslProtocols.Tls12);

                        if (!string.IsNullOrEmpty(_mqttDevice.MQTTParent.ClientCertificate) &&
                            !string.IsNullOrEmpty(_mqttDevice.MQTTParent.ClientKey))
                        {
                            var cert = PemCertificate.CreateFromPem(_mqttDevice.MQTTParent.ClientCertificate, _mqttDevice.MQTTParent.ClientKey);

                            // On Windows the PEM-built certificate is round-tripped through a PFX
                            // export, so its private key is in a form the Windows TLS stack can
                            // use.
                            if (OperatingSystem.IsWindows())
                            {
                                cert = new X509Certificate2(cert.Export(X509ContentType.Pfx));
                            }

                            o.WithClientCertificates([cert]);
                        }

                        if (!string.IsNullOrEmpty(_mqttDevice.MQTTParent.CaCertificate))
                        {
                            var caCert = PemCertificate.CreateFromPem(_mqttDevice.MQTTParent.CaCertificate);

                            // The server chain is built with the configured CA as an extra store
                            // and no revocation or online fetching, and is accepted only if it
                            // builds and its top element is that exact CA, compared by thumbprint.
                            o.WithCertificateValidationHandler(certContext =>
                            {
                                var chain = new X509Chain();
                                chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                                chain.ChainPolicy.RevocationFlag = X509RevocationFlag.ExcludeRoot;
                                // net48 has no custom trust mode: the CA goes in the extra store and the
                                // built chain must end at it.
                                chain.ChainPolicy.VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority;
                                chain.ChainPolicy.VerificationTime = DateTime.Now;
                                chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 0, 0);

                                chain.ChainPolicy.ExtraStore.Add(caCert);

                                var certificate2 = new X509Certificate2(certContext.Certificate);

                                return chain.Build(certificate2) &&
                                       chain.ChainElements[chain.ChainElements.Count - 1].Certificate.Thumbprint == caCert.Thumbprint;
                            });
                        }

                        // Because this is set last, it replaces any CA handler set above and
                        // accepts every server certificate.
                        if (!_mqttDevice.ValidateCertificate) o.WithCertificateValidationHandler(_ => true);
                    }
                );

                if (_mqttDevice.UseLastWillMessage)
                {
                    optionBuilder.WithWillTopic(_mqttDevice.LastWillTopic);
                    // A null last-will payload becomes an empty UTF-8 body rather than failing.
                    optionBuilder.WithWillPayload(Encoding.UTF8.GetBytes(_mqttDevice.LastWillPayloadCmString?.ToString() ?? string.Empty));
                    optionBuilder.WithWillRetain(_mqttDevice.LastWillRetain);
                    optionBuilder.WithWillQualityOfServiceLevel(_mqttDevice.LastWillQoS);

                    // The will delay is sent only when positive; zero or negative leaves it unset.
                    if (_mqttDevice.LastWillDelayInterval > 0)
                    {
                        optionBuilder.WithWillDelayInterval((uint) _mqttDevice.LastWillDelayInterval);
                    }
                }

                var mqttClientOptions = optionBuilder.Build();

                // The managed client retries dropped connections by itself, waiting 30 seconds
                // between attempts.
                var options = new ManagedMqttClientOptionsBuilder()
                    .WithClientOptions(mqttClientOptions)
                    .WithAutoReconnectDelay(TimeSpan.FromSeconds(30))
                    .Build();

                // Not awaited: the method returns before any connection attempt, and the outcome
                // arrives through the ConnectedAsync or ConnectingFailedAsync handlers.
                _ = _mqttClient.StartAsync(options);
            }
            catch (Exception ex)
            {
                // Only errors thrown while building options land here; the device is told the
                // connection dropped, and the flag is cleared so a later call can retry.
                _mqttDevice?.DeviceException($"[ErrorConnecting]", ex);
                _mqttDevice?.ConnectionDropped();
                _connecting = false;
            }

            return Task.CompletedTask;
        }

        public async Task DisconnectAsync()
        {
            try
            {
                // Clearing the flag first lets a later ConnectAsync start again, even if stopping
                // fails.
                _connecting = false;
                _mqttDevice.OnClientDisconnect();
                await _mqttClient.StopAsync(true);
                _mqttDevice.ConnectionDropped();
            }
            catch
            {
                // The device is told the connection dropped even when stopping throws.
                _mqttDevice.ConnectionDropped();
            }
        }

        private async Task OnConnectedAsync(MqttClientConnectedEventArgs obj)
        {
            _connecting = false;
            // Subscriptions are renewed before the device is marked connected, because the broker
            // session may not hold them after a reconnect.
            await RenewSubscriptionsAsync();
            _mqttDevice.ConnectionEstablished();

            // A connect that succeeds first cancels the pending delayed reconnect; the token only
            // goes to Task.Run, so a run that has already started relies on its own Connected
            // check instead.
            if (_reconnectionTask != null && !_reconnectionTask.IsCompleted)
                _reconnectionCancellationTokenSource?.Cancel();

            UpdateMqttParentConnectedStatus();

            //Send Birth Message
            if (_mqttDevice.UseBirthMessage)
            {
                var applicationMessage = new MqttApplicationMessageBuilder()
                    .WithTopic(_mqttDevice.BirthMessageTopic)
                    .WithPayload(_mqttDevice.BirthMessagePayload?.ToString())
                    .WithQualityOfServiceLevel(_mqttDevice.BirthMessageQoS)
                    .WithRetainFlag(_mqttDevice.BirthMessageRetain)
                    .Build();

                _mqttDevice.WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Transmit, applicationMessage.Topic, applicationMessage.ConvertPayloadToString());
                await _mqttClient.EnqueueAsync(applicationMessage);
            }
        }

        private Task OnDisconnected(MqttClientDisconnectedEventArgs obj)
        {
            _connecting = false;
            _mqttDevice.OnClientDisconnect();
            _mqttDevice.ConnectionDropped();

            // Reasons are compared as strings. A session taken over by another client is reported
            // but not retried here, and a normal disconnect is neither reported nor retried.
            if (obj.Reason.ToString() == MqttClientDisconnectReason.SessionTakenOver.ToString())
            {
                _mqttDevice.DeviceException($"[ErrorConnecting] A client disconnected. Reason: {obj.Reason}");
            }
            else if (obj.Reason.ToString() != MqttClientDisconnectReason.NormalDisconnection.ToString())
            {
                _mqttDevice.DeviceException($"[ErrorConnecting] A client disconnected. Reason: {obj.Reason}");

                // Besides the managed client's own 30-second retry, one extra attempt is scheduled
                // after 3 seconds, unless an earlier one is still running.
                if (_reconnectionTask == null || _reconnectionTask.IsCompleted)
                {
                    _reconnectionCancellationTokenSource = new CancellationTokenSource();
                    _reconnectionTask = Task.Run(async () =>
                    {
                        // The device state is read when the task runs, so a device disabled or
                        // reconnected in between is left alone.
                        if (!_mqttDevice.Enabled)
                        {
                            return;
                        }
                        if (_mqttDevice.Connected)
                        {
                            return;
                        }
                        _mqttDevice.WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Info, "Reconnect", obj.ReasonString);

                        await Task.Delay(3000);

                        // The state is checked again after the delay, since the managed client may
                        // have reconnected meanwhile.
                        if (!_mqttDevice.Connected && _mqttDevice.Enabled)
                        {
                            // This can only start if the _connecting flag was cleared above;
                            // otherwise ConnectAsync returns without doing anything.
                            await ConnectAsync();
                        }
                    }, _reconnectionCancellationTokenSource.Token);
                }
            }

            UpdateMqttParentConnectedStatus();

            return Task.CompletedTask;
        }

        private Task OnConnectingFailed(ConnectingFailedEventArgs obj)
        {
            // The flag is cleared so that a later ConnectAsync is not blocked.
            _connecting = false;
            _mqttDevice.DeviceException($"[ErrorConnecting] " + obj.Exception.Message);
            _mqttDevice.ConnectionDropped();

            return Task.CompletedTask;
        }

        private Task OnMessageReceived(MqttApplicationMessageReceivedEventArgs messageData)
        {
            // The payload is decoded only for the debug log; the device receives the raw event
            // arguments.
            var message = messageData.ApplicationMessage.ConvertPayloadToString();
            _mqttDevice.WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Receive, messageData.ApplicationMessage.Topic, message);
            _mqttDevice.OnMessageReceived(messageData);

            return Task.CompletedTask;
        }

        private async Task OnSubscriptionsChangedAsync(SubscriptionsChangedEventArgs e)
        {
            // One event can carry both subscribe and unsubscribe results, and each list is handled
            // on its own.
            if (e.SubscribeResult.Count > 0)
            {
                await HandleSubscribeChangedEventAsync(e.SubscribeResult);
            }

            if (e.UnsubscribeResult.Count > 0)
            {
                HandleUnsubscribeChangedEvent(e.UnsubscribeResult);
            }
        }

        private async Task HandleSubscribeChangedEventAsync(List<MqttClientSubscribeResult> subscribeResult)
        {
            foreach (var subscribeResponse in subscribeResult)
            {
                // An empty reason string is taken as success for every item in that response.
                if (string.IsNullOrEmpty(subscribeResponse.ReasonString))
                {
                    foreach (var resultItem in subscribeResponse.Items)
                    {
                        // Each item marks the first matching subscription not yet marked as
                        // subscribed, so two subscriptions to the same topic need two result
                        // items.
                        var subscribedTopic = _mqttDevice.Subscriptions.FirstOrDefault(x =>
                            x.FullTopic == resultItem.TopicFilter.Topic && !x.Subscribed);
                        if (subscribedTopic != null)
                        {
                            subscribedTopic.SetSubscribed(true);
                            _mqttDevice.WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Info, "MQTT",
                                $"Subscribed to {resultItem.TopicFilter.Topic}");
                        }
                    }
                }
                else
                {
                    // For example, a failed response with 3 items is reported as "<first topic>
                    // and 2 others"; the debug log lists every item.
                    var otherTopics = subscribeResponse.Items.Count == 1
                        ? subscribeResponse.Items.First().TopicFilter.Topic
                        : $"{subscribeResponse.Items.First().TopicFilter.Topic} and {subscribeResponse.Items.Count - 1} others";
                    var topicList = string.Join<MqttClientSubscribeResultItem>(",", subscribeResponse.Items);

                    _mqttDevice.DeviceException($"Error when trying to subscribe to {otherTopics}.");
                    _mqttDevice.WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Error, "MQTT",
                        $"Error: {subscribeResponse.ReasonString}. Topics: {topicList}.");
                }
            }

            // The active slot is cleared before anything is completed, so TrySubscribeNextAsync
            // below can start the next queued subscription.
            var completedSubscription = await ReleaseActiveSubscriptionAsync();
            string activeTopic = completedSubscription?.FullTopic;
            // The waiter is settled only when a response mentions the active topic. A non-empty
            // reason string makes it fail with that text.
            var completedResult = subscribeResult.FirstOrDefault(result =>
                result.Items.Any(item => item.TopicFilter.Topic == activeTopic));

            if (completedResult != null)
            {
                var exception = string.IsNullOrEmpty(completedResult.ReasonString)
                    ? null
                    : new InvalidOperationException(completedResult.ReasonString);
                await CompleteSubscriptionAsync(completedSubscription, exception);
            }

            await TrySubscribeNextAsync();
        }

        /// <summary>
        /// Takes and clears the active subscription under the lock, and returns null when none was
        /// active.
        /// </summary>
        private async Task<Subscription> ReleaseActiveSubscriptionAsync()
        {
            await _subscriptionSemaphore.WaitAsync();
            try
            {
                var subscription = _activeSubscription;
                _activeSubscription = null;
                return subscription;
            }
            finally
            {
                _subscriptionSemaphore.Release();
            }
        }

        /// <summary>
        /// Used when a subscription ends without a broker result: its waiter is completed, and the
        /// queue moves on as the SubscriptionsChanged handler would do.
        /// </summary>
        private async Task FinishSubscriptionAsync(Subscription subscription, Exception exception = null)
        {
            await ReleaseActiveSubscriptionAsync();
            await CompleteSubscriptionAsync(subscription, exception);
            await TrySubscribeNextAsync();
        }

        private async Task CompleteSubscriptionAsync(Subscription subscription, Exception exception = null)
        {
            TaskCompletionSource<bool> completionSource = null;

            await _subscriptionSemaphore.WaitAsync();
            try
            {
                // The source is removed under the lock, so each waiter is completed at most once,
                // and completion itself happens after the lock is released.
                if (_subscriptionCompletionSources.Remove(subscription, out var source))
                {
                    completionSource = source;
                }
            }
            finally
            {
                _subscriptionSemaphore.Release();
            }

            if (exception == null)
            {
                // When no one waited (a queued-only renewal), there is no source and nothing is
                // signalled.
                completionSource?.TrySetResult(true);
            }
            else
            {
                completionSource?.TrySetException(exception);
            }
        }

        private void HandleUnsubscribeChangedEvent(List<MqttClientUnsubscribeResult> unsubscribeResult)
        {
            foreach (var unsubscribeResponse in unsubscribeResult)
            {
                foreach (var resultItem in unsubscribeResponse.Items)
                {
                    // Unlike the subscribe path, this matches on the filter's string form, and
                    // only the first matching subscription is marked as unsubscribed.
                    var subscribedTopicIndex = _mqttDevice.Subscriptions.FirstOrDefault(x =>
                        x.FullTopic == resultItem.TopicFilter.ToString());
                    subscribedTopicIndex?.SetSubscribed(false);
                }
            }
        }

        private async Task SubscribeAsync(Subscription subscription)
        {
            var topic = subscription.FullTopic;
            // An empty topic is finished as a success, so it never blocks the queue.
            if (string.IsNullOrEmpty(topic))
            {
                await FinishSubscriptionAsync(subscription);
                return;
            }

            try
            {
                // A normal return only hands the request to the managed client; completion is left
                // to the SubscriptionsChanged handler.
                await _mqttClient.SubscribeAsync(topic, subscription.QoS);
            }
            catch (Exception subscribeException)
            {
                // A thrown request fails its waiter and frees the active slot for the next
                // subscription.
                await FinishSubscriptionAsync(subscription, subscribeException);
            }
        }

        public async Task UnsubscribeAsync(string topic)
        {
            await _mqttClient.UnsubscribeAsync(topic);
        }

        public async Task PublishAsync(string topic, string payload, QualityOfServiceEnum qoS, bool retainMessage)
        {
            // The message is logged before it is queued, so it is logged even if it is never
            // delivered.
            _mqttDevice.WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Transmit, topic, payload);

            var message = new MqttApplicationMessageBuilder();
            message.WithTopic(topic);
            message.WithPayload(payload);
            // The user property is added only for MQTT 5, the protocol version that has user
            // properties.
            if (_mqttDevice.MQTTVersion == MQTTVersionEnum.V500)
                message.WithUserProperty("Company", "RenriLia");

            // A value outside these three cases leaves the builder's default QoS.
            switch (qoS)
            {
                case QualityOfServiceEnum.AtMostOnce:
                    message.WithQualityOfServiceLevel(MqttQualityOfServiceLevel.AtMostOnce);
                    break;
                case QualityOfServiceEnum.AtLeastOnce:
                    message.WithQualityOfServiceLevel(MqttQualityOfServiceLevel.AtLeastOnce);
                    break;
                case QualityOfServiceEnum.ExactlyOnce:
                    message.WithQualityOfServiceLevel(MqttQualityOfServiceLevel.ExactlyOnce);
                    break;
            }

            message.WithRetainFlag(retainMessage);
            // Messages are queued in the managed client, which sends them once a connection is up.
            await _mqttClient.EnqueueAsync(message.Build());
        }

        public async Task AddSubscriptionAsync(Subscription subscription)
        {
            // The outer await only queues the request; the returned task completes when the broker
            // result arrives or the subscribe fails. For a subscription that is not wanted or is
            // already subscribed, it is already complete.
            var subscriptionTask = await EnqueueSubscriptionAsync(subscription, waitForAcknowledgement: true);
            // The queue is started here in case it was idle; if another subscription is active,
            // this one waits its turn.
            await TrySubscribeNextAsync();
            await subscriptionTask;
        }

        private async Task RenewSubscriptionsAsync()
        {
            // The active slot and queue are cleared, so an unanswered request from the last
            // connection cannot block the new one; waiters in the completion map are kept.
            await ResetSubscriptionQueueAsync();

            foreach (var sub in _mqttDevice.Subscriptions)
            {
                // Every subscription is marked as unsubscribed, and those that are wanted are
                // queued again without a waiter.
                sub.SetSubscribed(false);
                await EnqueueSubscriptionAsync(sub, waitForAcknowledgement: false);
            }

            await TrySubscribeNextAsync();
        }

        private async Task ResetSubscriptionQueueAsync()
        {
            await _subscriptionSemaphore.WaitAsync();
            try
            {
                _activeSubscription = null;
                _topicsToSubscribe.Clear();
            }
            finally
            {
                _subscriptionSemaphore.Release();
            }
        }

        /// <summary>
        /// The outer task covers taking the lock and queueing; the inner task is the broker
        /// acknowledgement, or a completed task when none is awaited.
        /// </summary>
        private async Task<Task> EnqueueSubscriptionAsync(Subscription subscription, bool waitForAcknowledgement)
        {
            if (!subscription.Subscribe || subscription.Subscribed)
            {
                return Task.CompletedTask;
            }

            await _subscriptionSemaphore.WaitAsync();
            try
            {
                // The same subscription is not queued twice, whether it is active or already
                // waiting.
                if (!ReferenceEquals(_activeSubscription, subscription) && !_topicsToSubscribe.Contains(subscription))
                {
                    _topicsToSubscribe.Enqueue(subscription);
                }

                if (!waitForAcknowledgement)
                {
                    return Task.CompletedTask;
                }

                // Later callers for the same subscription share the first caller's task instead of
                // replacing it.
                if (!_subscriptionCompletionSources.TryGetValue(subscription, out var completionSource))
                {
                    // Continuations run asynchronously, so callers do not resume inside
                    // CompleteSubscriptionAsync.
                    completionSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                    _subscriptionCompletionSources[subscription] = completionSource;
                }

                return completionSource.Task;
            }
            finally
            {
                _subscriptionSemaphore.Release();
            }
        }

        private async Task TrySubscribeNextAsync()
        {
            await _subscriptionSemaphore.WaitAsync();
            Subscription subscriptionToStart = null;
            try
            {
                // Only one request is in flight; an empty queue or an active subscription ends the
                // call.
                if (_activeSubscription != null || _topicsToSubscribe.Count == 0)
                {
                    return;
                }

                subscriptionToStart = _topicsToSubscribe.Dequeue();
                _activeSubscription = subscriptionToStart;
            }
            finally
            {
                _subscriptionSemaphore.Release();
            }

            // Called outside the lock because SubscribeAsync can reach FinishSubscriptionAsync,
            // which takes the same semaphore, and SemaphoreSlim is not re-entrant.
            await SubscribeAsync(subscriptionToStart);
        }

        private void UpdateMqttParentConnectedStatus()
        {
            // Only for an external broker: the parent counts as connected while any client under
            // its host is connected.
            if (!_mqttDevice.MQTTParent.UseInternalBroker)
            {
                var clients = _mqttDevice.MQTTParent.Host.GetChildrenOfType<Client>().Select(x => (Client)x.NodeObject).ToList();
                _mqttDevice.MQTTParent.Connected = clients.Count > 0 && clients.Any(x => x.Connected);
            }
        }
    }
}
