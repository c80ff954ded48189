/*
 * Runs a BACnet client for one node and keeps that node's device tree in step with the network.
 * StartAsync resets every device, builds a BacnetClient for IP/UDP, MS/TP (also used for
 * JigsawPro) or PTP, hooks the receive handlers, and can create a local device that answers Who-Is
 * and property reads. Two timers then drive work: one queues online checks and the other renews
 * COV subscriptions. Requests go through the base class's Enqueue or EnqueueRead as queue items,
 * while I-Am, COV and event notifications mark devices online, update objects or add unknown
 * devices. StopAsync stops the timers, cancels COV subscriptions and unhooks and disposes the
 * client.
 */
using BOSCommon;
using BOSCommon.Drivers.Common;
using BOSCommon.Log.Common;
using BOSCommon.Log.Data;
using BOSCommon.Node.Common;
using BOSCommon.Node.NodeProvider;
using BOSCommon.Node.Object;
using RenriLia.BACnet.Common;
using RenriLia.BACnet.Driver.QueueObjects;
using RenriLia.BACnet.Values;
using System;
using System.Collections.Generic;
using System.IO.BACnet;
using System.IO.BACnet.Serialize;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace RenriLia.BACnet.Driver
{
    public class BACnetDriver : DriverBase
    {
        /// <summary>
        /// Node whose settings are read at start and whose Host subtree is searched for
        /// BACnetDevice nodes on each pass.
        /// </summary>
        private BACnet _bacnetNode;

        /// <summary>
        /// Source of Now, also handed to the local device.
        /// </summary>
        private readonly System.TimeProvider _clock;
        /// <summary>
        /// Created in StartAsync and set to null in StopAsync, so several public methods return
        /// early or return empty results when it is null.
        /// </summary>
        BacnetClient _bacnetClient;
        /// <summary>
        /// Created only when the node's DeviceId is 0 or more; while it is null, read requests from
        /// other devices are rejected and Who-Is is not answered.
        /// </summary>
        private BACnetLocalDevice _localDevice;
        /// <summary>
        /// Makes the device-id clash warning appear once per start; StopAsync resets it.
        /// </summary>
        private bool          _deviceIdClashLogged;
        /// <summary>
        /// Last COV subscriber process id handed out; the first new subscription gets 1, and
        /// StopAsync does not reset it.
        /// </summary>
        private int _lastSubscribeId;
        /// <summary>
        /// Ids of unknown devices whose delayed add is still running. Both the I-Am handler and the
        /// delayed task use it, so every access takes a lock on it.
        /// </summary>
        private readonly HashSet<uint> _pendingNewDevices = new();
        private System.Timers.Timer _onlineCheckTimer;
        private System.Timers.Timer _covSubscriptionTimer;

        /// <summary>
        /// Monotonic time since timestamp zero of the clock, not a wall-clock date; COV updates and
        /// the read-due check are stamped with it.
        /// </summary>
        internal TimeSpan Now => _clock.GetElapsedTime(0);

        /// <summary>The driver of the node (015's Jigsaw makes one for its RS485 port); the clock defaults to the system's.</summary>
        public BACnetDriver(BACnet bacnetNode, System.TimeProvider clock = null) : base(bacnetNode)
        {
            _bacnetNode = bacnetNode;
            // A null clock falls back to the system time provider.
            _clock = clock ?? System.TimeProvider.System;
        }

        public override int ReadDelay => _bacnetNode.ReadDelay;
        /// <summary>
        /// Fixed true; GetReadItems decides for each object whether it is read.
        /// </summary>
        public override bool CyclicalRead => true;

       public override Task StartAsync()
       {
            // Reset state before any frame can arrive, so stale online flags or subscription ids
            // are not used.
            SetStartingValues();

            if (_bacnetNode.ConnectionType == BACnetConnectionType.IPUDP)
            {
              // Timeout 2000 ms and 2 retries, the same values as the serial transports below.
              _bacnetClient = new BacnetClient(_bacnetNode.IPPort, 2000, 2);
            }
            else if (_bacnetNode.ConnectionType == BACnetConnectionType.MSTP || _bacnetNode.ConnectionType == BACnetConnectionType.JigsawPro)
            {
                // The Convert calls throw OverflowException when the configured source address,
                // max master or max frames do not fit a short or byte.
                BacnetMstpProtocolTransport transport = new BacnetMstpProtocolTransport(
                                                              _bacnetNode.SerialPortMSTP,
                                                              _bacnetNode.BaudMSTP,
                                                              Convert.ToInt16(_bacnetNode.SourceAddress),
                                                              Convert.ToByte(_bacnetNode.MaxMaster),
                                                              Convert.ToByte(_bacnetNode.MaxFrames));

                _bacnetClient = new BacnetClient(transport, 2000, 2);
            }
            else if (_bacnetNode.ConnectionType == BACnetConnectionType.PTP)
            {
                BacnetPtpProtocolTransport bacnetTransport = new(_bacnetNode.SerialPortPTP, _bacnetNode.BaudPTP, false);

                _bacnetClient = new BacnetClient(bacnetTransport, 2000, 2);
            }

            // MAX_SEG65 lets large segmented replies, such as the PROP_ALL read in
            // GetObjectProperties, be accepted.
            _bacnetClient.MaxSegments   = BacnetMaxSegments.MAX_SEG65;
            _bacnetClient.OnIam                 += new BacnetClient.IamHandler(BACnetClient_OnIam);
            _bacnetClient.OnCOVNotification     += new BacnetClient.COVNotificationHandler(BACnetClient_OnCOVNotification);
            _bacnetClient.OnEventNotify         += new BacnetClient.EventNotificationCallbackHandler(BACnetClient_OnEventNotify);
            // The priority from the node's settings is applied to writes made through this client.
            _bacnetClient.WritePriority          = _bacnetNode.WritePriority;
            _bacnetClient.OnReadPropertyRequest += new BacnetClient.ReadPropertyRequestHandler(BACnetClient_OnReadPropertyRequest);
            _bacnetClient.OnReadPropertyMultipleRequest += new BacnetClient.ReadPropertyMultipleRequestHandler(BACnetClient_OnReadPropertyMultipleRequest);

            // A negative DeviceId turns off the local device, and the Who-Is handler is only
            // hooked in that case. StopAsync unhooks it regardless, which is harmless because
            // removing a delegate that was never added does nothing.
            if (_bacnetNode.DeviceId >= 0)
            {
                _localDevice = new BACnetLocalDevice((uint)_bacnetNode.DeviceId, BOSCommon.Helpers.Instance.GlobalVariables.GetBosBuildVersionString(), _bacnetClient, _clock);
                _bacnetClient.OnWhoIs += new BacnetClient.WhoIsHandler(BACnetClient_OnWhoIs);
            }

            //Fire Connection Established event
            ConnectionEstablished();

            // The transport is opened here, so the I-Am on the next line goes out on a live
            // connection and the handlers above are already in place.
            _bacnetClient.Start();
            _localDevice?.SendIAm();

            // The period is in minutes, so 5 gives 300000 ms. It must be positive, because
            // System.Timers.Timer rejects an interval of zero.
            _onlineCheckTimer = new(_bacnetNode.DeviceOnlineCheckPeriodInMinutes * 60 * 1000) { AutoReset = true };
            _onlineCheckTimer.Elapsed += OnOnlineCheckTimerElapsed;
            _onlineCheckTimer.Start();

            // For example, 10 minutes renews every 9 minutes, and a setting of 1 or less is
            // clamped to 1 minute.
            var subscriptionTime = _bacnetNode.SubscriptionTimeMinutes - 1; //Change subscription 1min before timeout
            if (subscriptionTime < 1)
            {
                subscriptionTime = 1;
            }

            _covSubscriptionTimer = new(subscriptionTime * 60 * 1000) { AutoReset = true };
            _covSubscriptionTimer.Elapsed += OnCOVSubscriptionTimerElapsed;
            _covSubscriptionTimer.Start();

            var devices = new List<BACnetDevice>();
            // One snapshot serves both the id lookup and the loop below.
            devices.AddRange(_bacnetNode.Host.GetDescendantsNodeObjectsOfType<BACnetDevice>());

            //Send Who-Is
            GetDevicesInfoWithoutId(devices);
            // Replies come back as I-Am frames and reach BACnetClient_OnIam, which updates known
            // devices or adds new ones.
            SendWhoIs();

            foreach (var device in devices)
            {
                // Devices still at id 0 are skipped. GetDeviceInfoWithoutId or AddNewDevice queue
                // their services once an id is known.
                if (device.DeviceId != 0)
                {
                    Enqueue(new SupportedServices(device, _bacnetClient));
                }
            }

            return Task.CompletedTask;
        }

        public override Task StopAsync()
        {
            // Timers are stopped first, so no renewal or online check is queued while
            // subscriptions are being cancelled.
            if (_onlineCheckTimer is not null)
            {
                _onlineCheckTimer.Stop();
                _onlineCheckTimer.Dispose();
                _onlineCheckTimer = null;
            }

            if (_covSubscriptionTimer is not null)
            {
                _covSubscriptionTimer.Stop();
                _covSubscriptionTimer.Dispose();
                _covSubscriptionTimer = null;
            }

            // This must run before the client is disposed, because it sends cancel requests
            // through the client.
            COVUnsubscribeAllDevices();

            if (_bacnetClient is not null)
            {
                // Each -= builds a new delegate, and it still removes the handler because
                // delegates compare equal when their target and method match.
                _bacnetClient.OnIam                 -= new BacnetClient.IamHandler(BACnetClient_OnIam);
                _bacnetClient.OnCOVNotification     -= new BacnetClient.COVNotificationHandler(BACnetClient_OnCOVNotification);
                _bacnetClient.OnEventNotify         -= new BacnetClient.EventNotificationCallbackHandler(BACnetClient_OnEventNotify);
                _bacnetClient.OnWhoIs               -= new BacnetClient.WhoIsHandler(BACnetClient_OnWhoIs);
                _bacnetClient.OnReadPropertyRequest -= new BacnetClient.ReadPropertyRequestHandler(BACnetClient_OnReadPropertyRequest);
                _bacnetClient.OnReadPropertyMultipleRequest -= new BacnetClient.ReadPropertyMultipleRequestHandler(BACnetClient_OnReadPropertyMultipleRequest);
                _bacnetClient.Dispose();

                _bacnetClient = null;
            }

            _localDevice = null;
            // Cleared so that the next start can warn again about a clash.
            _deviceIdClashLogged = false;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Called for cyclic reading: builds a fresh Read item for each object that is read every
        /// cycle, or whose tracked present-value writes report a read as due at Now.
        /// </summary>
        public override List<QueueItem> GetReadItems()
        {
            var items = new List<QueueItem>();
            //Create queue items for every value that needs updating (CyclicalRead or PresentValueWrites is flagged for due read)
            var devices = new List<BACnetDevice>();
            devices.AddRange(_bacnetNode.Host.GetDescendantsNodeObjectsOfType<BACnetDevice>());

            foreach (var device in devices)
                foreach (var objectBase in device.GetObjects().Where(x => x.ReadType == BACnetReadType.CyclicalRead || x.PresentValueWrites.TakeReadDue(Now)))
                {
                    var item = new Read(objectBase, _bacnetClient);
                    items.Add(item);
                }
            return items;
        }

        /// <summary>
        /// Completes at once without using data or ct; this driver sends writes as Write items
        /// queued through WriteProperty.
        /// </summary>
        protected override Task WriteItemAsync(QueueItem data, CancellationToken ct)
        { return Task.CompletedTask; }
        
        /// <summary>
        /// Every device starts offline and forgets tracked present-value writes. COV objects get id
        /// -1, meaning no subscription, and are not pending, so the next COVSubscribe hands out a
        /// fresh id.
        /// </summary>
        private void SetStartingValues()
        {
            var bacnetDevices = new List<BACnetDevice>();
            bacnetDevices.AddRange(_bacnetNode.Host.GetDescendantsNodeObjectsOfType<BACnetDevice>());
            foreach (var bacnetDevice in bacnetDevices)
            {
                bacnetDevice.Online = false;

                foreach (var bacnetObject in bacnetDevice.GetObjects())
                {
                    bacnetObject.PresentValueWrites.Forget();
                }

                foreach (var bacnetObject in bacnetDevice.GetObjects().Where(x => x.ReadType == BACnetReadType.SubscribeCOV))
                {
                    bacnetObject.COVSubscriptionId = -1;
                    bacnetObject.COVSubscriptionPending = false;
                }
            }
        }

        /// <summary>
        /// Runs on a timer thread every renewal period and renews the subscriptions of online
        /// devices.
        /// </summary>
        private void OnCOVSubscriptionTimerElapsed(object sender, ElapsedEventArgs e)
        {
            COVSubscribeAllDevices();
        }

        private void COVSubscribeAllDevices()
        {
            var bacnetDevices = new List<BACnetDevice>();
            // Offline devices are left out; OnlineState items and incoming frames bring them back
            // online.
            bacnetDevices.AddRange(_bacnetNode.Host.GetDescendantsNodeObjectsOfType<BACnetDevice>().Where(x=>x.Online));
            foreach (var bacnetDevice in bacnetDevices)
            {
                COVSubscribeAllDeviceObjects(bacnetDevice);
            }
        }

        /// <summary>
        /// Only objects whose ReadType is SubscribeCOV are subscribed.
        /// </summary>
        public void COVSubscribeAllDeviceObjects(BACnetDevice bacnetDevice)
        {
            foreach (var bacnetObject in bacnetDevice.GetObjects().Where(x => x.ReadType == BACnetReadType.SubscribeCOV))
            {
                COVSubscribe(bacnetObject);
            }
        }

        /// <summary>
        /// Queues a Subscribe item, so the actual request is sent later from the queue. Renewal
        /// reuses the object's existing id, and an object with id -1 gets the next counter value.
        /// </summary>
        public void COVSubscribe(BACnetObjectBase bacnetObject)
        {
            // While a Subscribe is already queued or outstanding, a second one is not queued.
            // COVUnsubscribe clears this flag.
            if (bacnetObject.COVSubscriptionPending)
            {
                return;
            }

            var subscriptionId = bacnetObject.COVSubscriptionId;

            if (subscriptionId == -1)
            {
                // Pre-increment: with the counter at 0, the first object gets 1 and the next gets
                // 2.
                subscriptionId = ++_lastSubscribeId;
            }

            // Set before Enqueue, so a timer tick that runs meanwhile sees the object as pending.
            bacnetObject.COVSubscriptionPending = true;

            var subscribe = new Subscribe(bacnetObject, _bacnetClient, (uint)subscriptionId);

            Enqueue(subscribe);
        }

        /// <summary>
        /// Sends a cancel for the object's subscription synchronously and always leaves the object
        /// with id -1 and not pending, whether the request succeeded or not.
        /// </summary>
        public void COVUnsubscribe(BACnetObjectBase bacnetObject)
        {
            // Cleared even when no client exists, so a later COVSubscribe is not blocked.
            bacnetObject.COVSubscriptionPending = false;

            if (_bacnetClient is null)
            {
                return;
            }

            // The cancel flag is true with a lifetime of 0, which asks the device to drop the
            // subscription with this id.
            var request = _bacnetClient.BeginSubscribeCOVRequest(bacnetObject.GetAddress(),
                new BacnetObjectId(bacnetObject.ObjectType, (uint)bacnetObject.ObjectInstance),
                (uint)bacnetObject.COVSubscriptionId, true, false, 0);

            // Blocks until the request completes and reports any failure through exception instead
            // of throwing.
            _bacnetClient.EndSubscribeCOVRequest(request, out var exception);

            if (exception is null)
            {
                _bacnetNode.WriteDebug(DebugLogSourceType.Driver, "Unsubscribe " + bacnetObject.BacnetDevice.Host.Name, bacnetObject.Host.Name);

            }
            else
            {
                _bacnetNode.WriteDebug(DebugLogSourceType.Error, $"Exception while unsubscribing from {bacnetObject.BacnetDevice.Host.Name} {bacnetObject.Host.Name}. {exception}");

                // Only a failure whose message contains "timeout", in any case, marks the device
                // offline; other errors just get logged.
                if (exception.Message.Contains("timeout", StringComparison.OrdinalIgnoreCase))
                {
                    bacnetObject.BacnetDevice.UpdateOnlineStatus(false);
                }
            }

            bacnetObject.COVSubscriptionId = -1;
        }

        /// <summary>
        /// Cancels every subscription that has an id, but only on devices that are online.
        /// </summary>
        private void COVUnsubscribeAllDevices()
        {
            var bacnetDevices = new List<BACnetDevice>();
            bacnetDevices.AddRange(_bacnetNode.Host.GetDescendantsNodeObjectsOfType<BACnetDevice>());
            foreach (var bacnetDevice in bacnetDevices)
            {
                foreach (var bacnetObject in bacnetDevice.GetObjects().Where(x => x.COVSubscriptionId != -1))
                {
                    // Online is checked for each object, so a timeout in COVUnsubscribe takes the
                    // device offline and break skips its remaining objects. The loop then moves on
                    // to the next device.
                    if (bacnetDevice.Online)
                    {
                        COVUnsubscribe(bacnetObject);
                    }
                    else //No need to unsubscribe if device is not online
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Queues an OnlineState check for each offline device and for each online device that has
        /// not been seen for about the whole period.
        /// </summary>
        private void OnOnlineCheckTimerElapsed(object sender, ElapsedEventArgs e)
        {
            var bacnetDevices = new List<BACnetDevice>();
            bacnetDevices.AddRange(_bacnetNode.Host.GetDescendantsNodeObjectsOfType<BACnetDevice>());
            foreach (var bacnetDevice in bacnetDevices)
            {
                if (bacnetDevice.Online)
                {
                    // LastSeen is compared with the wall clock DateTime.Now, not with Now.
                    var minutesSinceLastSeen = (DateTime.Now - bacnetDevice.LastSeen).TotalMinutes;
                    // With a 5-minute period, a device seen 3 minutes ago gives 3+1 < 5 and is
                    // skipped. One seen 4.5 minutes ago gives 5.5, is not skipped and gets a
                    // check.
                    if (minutesSinceLastSeen + 1 < _bacnetNode.DeviceOnlineCheckPeriodInMinutes)
                    {
                        continue;
                    }
                }

                Enqueue(new OnlineState(bacnetDevice, _bacnetClient));
            }
        }

        private void BACnetClient_OnIam(BacnetClient sender, BacnetAddress adr, uint deviceId, uint maxAPDU, BacnetSegmentations segmentation, ushort vendorId)
        {
          // Compares with the local device's id; when there is no local device the lifted
          // comparison is false.
          if (deviceId == _localDevice?.Instance)
          {
            // Our own echoed broadcast I-Am is not a clash.
            if (sender.Transport is BacnetIpUdpProtocolTransport ipTransport && ipTransport.IsOwnAddress(adr))
            {
              return;
            }

            // Processing goes on below after the warning, so a remote device with the same id is
            // still matched and updated like any other.
            if (!_deviceIdClashLogged)
            {
              _deviceIdClashLogged = true;
              _bacnetNode.Host.Message(MessageType.Warning, $"Device Id {deviceId} of this server is also used by the device at {adr}. Change Device Id to a number that no other BACnet device uses.");
            }
          }

          _bacnetNode.WriteDebug(DebugLogSourceType.Driver, $"Received I-Am", deviceId.ToString());

            //Find device. If new address, change it.
            var bacnetDevice = _bacnetNode.Host.GetDescendantsNodeObjectsOfType<BACnetDevice>().FirstOrDefault(x => x.DeviceId == deviceId);
            // A known device has its address updated if it moved and is marked online, with no
            // further reads.
            if (bacnetDevice is not null)
            {
                if (bacnetDevice.SetAddress(adr))
                {
                    _bacnetNode.WriteDebug(DebugLogSourceType.Driver, "Device " + bacnetDevice.Host.Name + " changed address.", adr.ToString());
                }

                //I am means device is online, so set it
                bacnetDevice.UpdateOnlineStatus(true);

                return;
            }

            lock (_pendingNewDevices)
            {
                // A second I-Am for an id that is already being added returns here.
                if (!_pendingNewDevices.Add(deviceId))
                {
                    return;
                }
            }

            _bacnetNode.WriteDebug(DebugLogSourceType.Driver, $"Adding device", deviceId.ToString());
            // Unknown devices are added on a background task after one second rather than inside
            // the receive callback, because AddNewDevice sends a blocking read request. Further
            // I-Am frames from the same new device are ignored while its add is pending.
            Task.Delay(1000).ContinueWith((_) =>
            {
                try
                {
                    // Runs on a thread-pool continuation, so exceptions are caught here to keep
                    // them from being lost.
                    AddNewDevice(adr, deviceId, maxAPDU, segmentation, vendorId);
                }
                catch (Exception e)
                {
                    _bacnetNode.WriteDebug(DebugLogSourceType.Error, $"Exception while adding device {deviceId}. {e}");
                }
                finally
                {
                    lock (_pendingNewDevices)
                    {
                        // Removed in finally, so a failed add can be retried by the next I-Am;
                        // after a successful add, the lookup above finds the device first.
                        _pendingNewDevices.Remove(deviceId);
                    }
                }
            });
        }

        /// <summary>
        /// Matches the notification to a device by the initiating device instance; a notification
        /// from an unknown device is only logged.
        /// </summary>
        private void BACnetClient_OnCOVNotification(BacnetClient sender, BacnetAddress adr, byte invokeID, uint subscriberProcessIdentifier, BacnetObjectId initiatingDeviceIdentifier, BacnetObjectId monitoredObjectIdentifier, uint timeRemaining, bool needConfirm, ICollection<BacnetPropertyValue> values, BacnetMaxSegments maxSegments)
        {
            var device = _bacnetNode.Host.GetDescendantsNodeObjectsOfType<BACnetDevice>().FirstOrDefault(x => x.DeviceId == initiatingDeviceIdentifier.instance);
            // When no device matches, null + string.Empty gives an empty name instead of a null.
            var deviceName = device?.Host.Name + string.Empty;

            _bacnetNode.WriteDebug(DebugLogSourceType.Driver, "COV received " + deviceName, monitoredObjectIdentifier.ToString());
            // The collection expression copies the values into an array, and the update is stamped
            // with Now.
            device?.UpdateObject(monitoredObjectIdentifier, [.. values], Now);
            device?.UpdateOnlineStatus(true);
        }

        /// <summary>
        /// Finds the event's object among the descendants of the initiating device and keeps the
        /// event data in a Notification child node of that object.
        /// </summary>
        private void BACnetClient_OnEventNotify(BacnetClient sender, BacnetAddress adr, byte invokeId, BacnetEventNotificationData eventData, bool needConfirm)
        {
            var device = _bacnetNode.Host.GetDescendantsNodeObjectsOfType<BACnetDevice>().FirstOrDefault(x => x.DeviceId == eventData.initiatingObjectIdentifier.Instance);
            // SingleOrDefault throws when two objects share the same type and instance.
            var bacnetObject = device?.Host.GetDescendantsNodeObjectsOfType<BACnetObjectBase>().SingleOrDefault(x => x.ObjectType == eventData.eventObjectIdentifier.Type && x.ObjectInstance == eventData.eventObjectIdentifier.Instance);
            if (bacnetObject is null)
            {
                return;
            }

            device.UpdateOnlineStatus(true);

            var notification = bacnetObject.Host.GetDescendantsNodeObjectsOfType<Notification>().ToList();
            // An object that already has Notification children has only the first one updated.
            if(notification.Count > 0)
            {
                notification[0].Update(eventData);
            }
            else
            {
                var newNotification = new Notification();
                // A new node is added to the tree before Update fills it.
                bacnetObject.Host.AddSubnode("Notification", newNotification);
                newNotification.Update(eventData);
            }
        }

        /// <summary>
        /// The local device decides from lowLimit and highLimit whether to reply; when there is no
        /// local device, nothing is sent.
        /// </summary>
        private void BACnetClient_OnWhoIs(BacnetClient sender, BacnetAddress adr, int lowLimit, int highLimit)
        {
          try
          {
            _localDevice?.AnswerWhoIs(adr, lowLimit, highLimit);
          }
          catch (Exception e)
          {
            _bacnetNode.WriteDebug(DebugLogSourceType.Error, $"Exception while answering Who-Is from {adr}. {e}");
          }
        }

        private void BACnetClient_OnReadPropertyRequest(BacnetClient sender, BacnetAddress adr, byte invokeId, BacnetObjectId objectId, BacnetPropertyReference property, BacnetMaxSegments maxSegments, BacnetMaxAdpu maxApdu)
        {
          try
          {
            _bacnetNode.WriteDebug(DebugLogSourceType.Driver, $"Read property request from {adr}", $"{objectId} {property}");

            // With no local device, every read is rejected; the warning is added only when the
            // device object itself is read.
            if (_localDevice is null)
            {
              AnswerWithoutDeviceId(sender, adr, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY, invokeId, objectId.type == BacnetObjectTypes.OBJECT_DEVICE);
              return;
            }

            _localDevice.AnswerReadProperty(adr, invokeId, objectId, property, maxApdu);
          }
          catch (Exception e)
          {
            _bacnetNode.WriteDebug(DebugLogSourceType.Error, $"Exception while answering read property from {adr}. {e}");
            // Any failure while answering still sends an error, so the requester does not wait for
            // a reply that never comes.
            sender.ErrorResponse(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY, invokeId, BacnetErrorClasses.ERROR_CLASS_DEVICE, BacnetErrorCodes.ERROR_CODE_ABORT_OTHER);
          }
        }

        private void BACnetClient_OnReadPropertyMultipleRequest(BacnetClient sender, BacnetAddress adr, byte invokeId, IList<BacnetReadAccessSpecification> properties, BacnetMaxSegments maxSegments, BacnetMaxAdpu maxApdu)
        {
          try
          {
            // Checked first, so the joined property list is only built when debug logging is on.
            if (DebugLog.DebugEnabled)
            {
              _bacnetNode.WriteDebug(DebugLogSourceType.Driver, $"Read property multiple request from {adr}", string.Join(", ", properties));
            }

            if (_localDevice is null)
            {
              AnswerWithoutDeviceId(sender, adr, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROP_MULTIPLE, invokeId, properties.Any(specification => specification.objectIdentifier.type == BacnetObjectTypes.OBJECT_DEVICE));
              return;
            }

            _localDevice.AnswerReadPropertyMultiple(adr, invokeId, properties, maxApdu);
          }
          catch (Exception e)
          {
            _bacnetNode.WriteDebug(DebugLogSourceType.Error, $"Exception while answering read property multiple from {adr}. {e}");
            sender.ErrorResponse(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROP_MULTIPLE, invokeId, BacnetErrorClasses.ERROR_CLASS_DEVICE, BacnetErrorCodes.ERROR_CODE_ABORT_OTHER);
          }
        }

        /// <summary>
        /// Always answers with an error response of class services and code
        /// reject-unrecognized-service. readsDevice only decides whether the missing Device Id is
        /// also logged.
        /// </summary>
        private void AnswerWithoutDeviceId(BacnetClient sender, BacnetAddress adr, BacnetConfirmedServices service, byte invokeId, bool readsDevice)
        {
          if (readsDevice)
          {
            _bacnetNode.WriteDebug(DebugLogSourceType.Error, $"The device at {adr} reads the BACnet device of this server, but Device Id is not set. Set Device Id, or this device may send no COV notifications.");
          }

          sender.ErrorResponse(adr, service, invokeId, BacnetErrorClasses.ERROR_CLASS_SERVICES, BacnetErrorCodes.ERROR_CODE_REJECT_UNRECOGNIZED_SERVICE);
        }

        /// <summary>
        /// Builds a device node from the I-Am fields, names it, adds it under the node's Host and
        /// queues a SupportedServices item for it.
        /// </summary>
        private void AddNewDevice(BacnetAddress adr, uint deviceId, uint maxAPDU, BacnetSegmentations segmentation, ushort vendorId)
        {
            var newDevice = new BACnetDevice
            {
                DeviceId    = (int)deviceId,
                MaxAPDU     = (int)maxAPDU,
                Segmentation = segmentation,
                VendorId    = vendorId
            };

            // Used when the name read fails. On success the name becomes the object name plus id,
            // such as "AHU-1 [1234]".
            var deviceName = $"Device:{deviceId}";

            // A blocking request, which is why it runs on the delayed task and not inside the I-Am
            // callback.
            if (!_bacnetClient.ReadPropertyRequest(adr,
                new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, deviceId),
                BacnetPropertyIds.PROP_OBJECT_NAME, out var bacnetValueList))
            {
                _bacnetNode.WriteDebug(DebugLogSourceType.Driver, "Didn't get response for 'Object Name'");
            }
            else
            {
                deviceName = $"{bacnetValueList[0]} [{deviceId}]";
            }

            _bacnetNode.Host.AddSubnode(deviceName, newDevice);
            // Set once added: the node's address object is made by its OnCreate, which runs as it is added.
            newDevice.SetAddress(adr);
            Enqueue(new SupportedServices(newDevice, _bacnetClient));
        }

        public void WriteProperty(BACnetObjectBase bacnetObject, BacnetPropertyIds propertyId, BacnetValue bacnetValue)
        {
            // Queued through Enqueue, so the write is sent from the queue with the client held at
            // this moment.
            var write = new Write(bacnetObject, _bacnetClient, propertyId, bacnetValue);
            Enqueue(write);
        }

        public void ReadProperty(BACnetObjectBase bacnetObject)
        {
            var read = new Read(bacnetObject, _bacnetClient);
            Enqueue(read);
        }

        /// <summary>
        /// Reads one object through EnqueueRead, but only while its device is online.
        /// </summary>
        public void PollProperty(BACnetObjectBase bacnetObject)
        {
            if (!bacnetObject.BacnetDevice.Online)
            {
                return;
            }

            var read = new Read(bacnetObject, _bacnetClient);
            EnqueueRead(read);
        }

        public void SendWhoIs()
        {
            // Does nothing before start or after stop; otherwise it broadcasts with the client's
            // default range arguments.
            _bacnetClient?.WhoIs();
        }

        /// <summary>
        /// Public entry: when there is no client or no usable configured address, it returns
        /// without doing anything.
        /// </summary>
        public void GetDeviceInfoWithoutId(BACnetDevice bacnetDevice)
        {
            if (_bacnetClient is null)
            {
                return;
            }

            if (!TryGetConfiguredDeviceAddress(bacnetDevice, out var address, out var addressText))
            {
                return;
            }

            GetDeviceInfoWithoutId(bacnetDevice, address, addressText);
        }

        /// <summary>
        /// Asks the configured address for its device object identifier, takes the real instance
        /// from the reply, then fills in segmentation, vendor and max APDU before queuing services.
        /// </summary>
        private void GetDeviceInfoWithoutId(BACnetDevice bacnetDevice, BacnetAddress address, string addressText)
        {
            // The reply is used only when the read succeeds and returns at least one value.
            if (!_bacnetClient.ReadPropertyRequest(address, new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, 4194303u), BacnetPropertyIds.PROP_OBJECT_IDENTIFIER, out var valueList) || !HasValue(valueList))
            {
                WriteDebug(DebugLogSourceType.Error, "No BACnet device found on " + addressText);
                return;
            }

            //Compare Device type and Device ID 
            if (valueList[0].Tag != BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID)
            {
                // A reply of another type leaves the device untouched.
                return;
            }

            bacnetDevice.DeviceId = (int)((BacnetObjectId)valueList[0].Value).Instance;

            // The field is set directly, so the Host is told about the change to refresh its view.
            bacnetDevice.Host?.ForcePropertyChange(nameof(bacnetDevice.DeviceId));

            var bacnetObjectId = new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, (uint)bacnetDevice.DeviceId);

            // These three reads may fail; each value below is applied only when it is present and
            // has the expected tag.
            _ = _bacnetClient.ReadPropertyRequest(address, bacnetObjectId, BacnetPropertyIds.PROP_SEGMENTATION_SUPPORTED, out var segmentationSupported);
            _ = _bacnetClient.ReadPropertyRequest(address, bacnetObjectId, BacnetPropertyIds.PROP_VENDOR_IDENTIFIER, out var vendorIdentifier);
            _ = _bacnetClient.ReadPropertyRequest(address, bacnetObjectId, BacnetPropertyIds.PROP_MAX_APDU_LENGTH_ACCEPTED, out var maxAPDULengthAccepted);

            if (HasValue(segmentationSupported) && segmentationSupported[0].Tag == BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED)
            {
                // Enum.Parse also takes a numeric string, so a value that prints as "0" maps to
                // the enum member with value 0.
                bacnetDevice.Segmentation = (BacnetSegmentations)Enum.Parse(typeof(BacnetSegmentations), segmentationSupported[0].Value.ToString());
                bacnetDevice.Host?.ForcePropertyChange(nameof(bacnetDevice.Segmentation));
            }

            if (HasValue(vendorIdentifier) && vendorIdentifier[0].Tag == BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT)
            {
                bacnetDevice.VendorId = ushort.Parse(vendorIdentifier[0].Value.ToString());
                bacnetDevice.Host?.ForcePropertyChange(nameof(bacnetDevice.VendorId));
            }

            if (HasValue(maxAPDULengthAccepted) && maxAPDULengthAccepted[0].Tag == BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT)
            {
                bacnetDevice.MaxAPDU = int.Parse(maxAPDULengthAccepted[0].Value.ToString());
                bacnetDevice.Host?.ForcePropertyChange(nameof(bacnetDevice.MaxAPDU));
            }

            // The address is stored only after an id was found, so the device can then be reached
            // by the id-based calls.
            bacnetDevice.SetAddress(address);
            Enqueue(new SupportedServices(bacnetDevice, _bacnetClient));
        }

        /// <summary>
        /// Resolves only devices still at id 0 that have a usable configured address, one blocking
        /// read sequence at a time.
        /// </summary>
        private void GetDevicesInfoWithoutId(IEnumerable<BACnetDevice> devices)
        {
            foreach (var bacnetDevice in devices.Where(x => x.DeviceId == 0))
            {
                if (TryGetConfiguredDeviceAddress(bacnetDevice, out var address, out var addressText))
                {
                    GetDeviceInfoWithoutId(bacnetDevice, address, addressText);
                }
            }
        }

        /// <summary>
        /// Returns false with a null address and empty text when nothing usable is configured. A
        /// typed address is used as stored; a hand-entered IP is turned into an IP address.
        /// </summary>
        private bool TryGetConfiguredDeviceAddress(BACnetDevice bacnetDevice, out BacnetAddress address, out string addressText)
        {
            address = null;
            addressText = string.Empty;

            if (bacnetDevice?.DeviceBacnetAddress == null)
            {
                return false;
            }

            var deviceBacnetAddress = bacnetDevice.DeviceBacnetAddress;

            // An address entered by hand ("Direct IP": IP Address and Port) has no type yet.
            if (deviceBacnetAddress.AddressType == BacnetAddressTypes.None)
            {
                if (string.IsNullOrWhiteSpace(deviceBacnetAddress.IPAddress))
                {
                    return false;
                }

                if (!IPAddress.TryParse(deviceBacnetAddress.IPAddress, out var ipAddress))
                {
                    WriteDebug(DebugLogSourceType.Error, "IP address is not in a valid format.");
                    return false;
                }

                // A port of 0 or less falls back to 47808, so an entry without a port gives an
                // address of the form ip:47808.
                var devicePort = deviceBacnetAddress.Port > 0 ? deviceBacnetAddress.Port : 47808;
                address = new BacnetAddress(BacnetAddressTypes.IP, $"{ipAddress}:{devicePort}");
                addressText = $"{ipAddress}:{devicePort}";
                return true;
            }

            address = deviceBacnetAddress.GetAddress();
            // A typed address counts only when its type is not None and it holds at least one
            // byte.
            if ((address.type == BacnetAddressTypes.None) || (address.adr is null) || (address.adr.Length == 0))
            {
                return false;
            }

            addressText = address.ToString();
            return true;
        }

        private static bool HasValue(IList<BacnetValue> valueList)
        {
            return (valueList is not null) && (valueList.Count > 0);
        }

        /// <summary>
        /// Reads every property of one object in one read-property-multiple request and flattens
        /// all result lists into one. It returns null when there is no client or when any exception
        /// is caught and logged.
        /// </summary>
        public List<BacnetPropertyValue>? GetObjectProperties(BacnetAddress address, BacnetObjectTypes objectType, uint objectInstance)
        {
            if (_bacnetClient is null)
            {
                return null;
            }

            try
            {
                var properties = new BacnetPropertyReference[]
                {
                    new(8, 0xFFFFFFFF) //PROP_ALL
                };
                // The bool result is discarded, so any failure shows up only as an exception while
                // reading multipleValues.
                _ = _bacnetClient.ReadPropertyMultipleRequest(address, new BacnetObjectId(objectType, objectInstance), properties, out var multipleValues, default);

                var propertyList = new List<BacnetPropertyValue>();
                foreach (var multipleValue in multipleValues)
                {
                    propertyList.AddRange(multipleValue.values.ToArray());
                }

                return propertyList;
            }
            catch (Exception ex)
            {
                WriteDebug(DebugLogSourceType.Error, $"{ex} for {address}, {objectType}:{objectInstance}.");
            }

            return null;
        }

        /// <summary>
        /// Builds a list for devices that cannot take the large multiple read: three separate
        /// reads, always returned in the order description, object name, present value. When there
        /// is no client the list is empty.
        /// </summary>
        public List<BacnetPropertyValue> GetObjectPropertiesNoSegmentation(BacnetAddress address, BacnetObjectTypes objectType, uint objectInstance)
        {
            if (_bacnetClient is null)
            {
                return [];
            }

            // Failed reads are not checked, so an entry's value is whatever the read left in its
            // out variable.
            _ = _bacnetClient.ReadPropertyRequest(address, new BacnetObjectId(objectType, objectInstance), BacnetPropertyIds.PROP_DESCRIPTION, out var descriptionValue);
            _ = _bacnetClient.ReadPropertyRequest(address, new BacnetObjectId(objectType, objectInstance), BacnetPropertyIds.PROP_OBJECT_NAME, out var objectNameValue);
            _ = _bacnetClient.ReadPropertyRequest(address, new BacnetObjectId(objectType, objectInstance), BacnetPropertyIds.PROP_PRESENT_VALUE, out var presentValue);

            var list = new BacnetPropertyValue[]
            {
                new()
                {
                    value = descriptionValue,
                    property = new(28, 0)  //PROP_DESCRIPTION
                },
                new()
                {
                    value = objectNameValue,
                    property = new(77, 0) //PROP_OBJECT_NAME
                },
                new()
                {
                    value = presentValue,
                    property = new(85, 0) //PROP_PRESENT_VALUE
                }
            };
            return [.. list];
        }

        /// <summary>
        /// Reads the device's entire object list in one request; an empty list means no client, id
        /// 0, an address of type None or a caught exception.
        /// </summary>
        public IList<BacnetValue> GetObjectList(BACnetDevice bacnetDevice)
        {
            if (_bacnetClient is null || bacnetDevice.DeviceId == 0)
            {
                return [];
            }

            var bacnetAddress = bacnetDevice.GetAddress();
            if (bacnetAddress.type != BacnetAddressTypes.None && _bacnetClient is not null)
            {
                try
                {
                    _ = _bacnetClient.ReadPropertyRequest(bacnetAddress, new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, (uint)bacnetDevice.DeviceId), BacnetPropertyIds.PROP_OBJECT_LIST, out var value);

                    // The read's result flag is not checked, so the out value is returned whatever
                    // the read left in it.
                    return value;
                }
                catch (Exception e)
                {
                    _bacnetNode.WriteDebug(DebugLogSourceType.Driver, "Exception in GetObjectList " + e?.ToString());
                }
            }

            return [];
        }

        /// <summary>
        /// Returns 0 unless a client, a nonzero id, a typed address and an unsigned-int reply are
        /// all present.
        /// </summary>
        public int GetNumberOfObjects(BACnetDevice bacnetDevice)
        {
            if (_bacnetClient is null || bacnetDevice.DeviceId == 0)
            {
                return 0;
            }

            if (bacnetDevice.GetAddress().type == BacnetAddressTypes.None)
            {
                return 0;
            }

            // The trailing arguments are invoke id 0 and array index 0; BACnet defines index 0 of
            // an array as its length, which is why an unsigned int is expected.
            _ = _bacnetClient.ReadPropertyRequest(bacnetDevice.GetAddress(), new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, (uint)bacnetDevice.DeviceId), BacnetPropertyIds.PROP_OBJECT_LIST, out var value, 0, 0);
            if (value is null)
            {
                return 0;
            }

            if (value[0].Tag != BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT)
            {
                _bacnetNode.WriteDebug(DebugLogSourceType.Error, "Response data format is invalid: " + value[0].Tag.ToString());
                return 0;
            }

            // The boxed uint is unboxed first, then converted to int.
            return (int)(uint)value[0].Value;
        }

        /// <summary>
        /// Reads one entry of the object list by array index; index 0 is the length, so the first
        /// object is at index 1.
        /// </summary>
        public IList<BacnetValue> GetObjectBasicInfo(BACnetDevice bacnetDevice, int objectIndex)
        {
            if (_bacnetClient is null || bacnetDevice.DeviceId == 0)
            {
                return [];
            }

            // Unlike GetObjectList, the address type is not checked before this read.
            _ = _bacnetClient.ReadPropertyRequest(bacnetDevice.GetAddress(), new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, (uint)bacnetDevice.DeviceId), BacnetPropertyIds.PROP_OBJECT_LIST, out var value, 0, (uint)objectIndex);

            return value;
        }
    }
}
