// Stand-in for: a BACnet/IP device (a small controller), reached by 034 RenriLia.BACnet.
// What it does: on 127.0.0.1 and its own UDP port it answers Who-Is (in its instance range) with I-Am to the
// asker, ReadProperty (array index 0 gives an array's length) and ReadPropertyMultiple (ALL, REQUIRED and
// OPTIONAL give every property; an unknown object or property its error), WriteProperty of a Present_Value
// (a commandable object keeps a priority array: the value goes to the request's priority, 16 without one, NULL
// relinquishes it, and the present value is the first one set or the relinquish default; others refuse
// writes) and SubscribeCOV (with cancellation and lifetime). A subscriber gets a COV notification with the
// present value and status flags when it subscribes and whenever the present value changes, by a write or as
// its input changes (SetPresentValue, or `set <instance> <value>` on the console).
// Objects: device 1234 "Stand-in Controller", analog input 1 "Room Temperature" (21.5 degrees Celsius),
// analog value 2 "Setpoint" (commandable, 20), binary output 3 "Pump" (commandable, inactive). A read of device
// instance 4194303 reads this device.
using System;
using System.Collections.Generic;
using System.IO.BACnet;
using System.Linq;

namespace BACnetDevice.StandIn
{
    public sealed class BACnetDeviceServer : IDisposable
    {
        public const ushort Vendor = 999;

        private readonly BacnetClient mClient;
        private readonly Dictionary<BacnetObjectId, Dictionary<BacnetPropertyIds, IList<BacnetValue>>> mObjects = new();
        private readonly Dictionary<BacnetObjectId, BacnetValue?[]> mPriorities = new();
        private readonly List<Subscription> mSubscriptions = new();
        private readonly List<string> mRequests = new();

        private sealed class Subscription
        {
            public BacnetAddress Address;
            public uint ProcessId;
            public BacnetObjectId ObjectId;
            public DateTime Until;
        }

        public BACnetDeviceServer(int port, uint deviceId = 1234)
        {
            DeviceId = new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, deviceId);
            mClient = new BacnetClient(new BacnetIpUdpProtocolTransport(port, "127.0.0.1")) { VendorId = Vendor };
            var services = new BacnetBitString();
            foreach (var service in new[] { 5, 12, 14, 15, 26, 28, 34 })
            {
                services.SetBit((byte)service, true);
            }

            var device = Add(DeviceId, "Stand-in Controller", null, null);
            device[BacnetPropertyIds.PROP_SYSTEM_STATUS] = Enumerated((uint)BacnetDeviceStatus.OPERATIONAL);
            device[BacnetPropertyIds.PROP_VENDOR_NAME] = One("Stand-in");
            device[BacnetPropertyIds.PROP_VENDOR_IDENTIFIER] = One((uint)Vendor);
            device[BacnetPropertyIds.PROP_MODEL_NAME] = One("BACnet/IP stand-in");
            device[BacnetPropertyIds.PROP_PROTOCOL_VERSION] = One(1u);
            device[BacnetPropertyIds.PROP_PROTOCOL_REVISION] = One(14u);
            device[BacnetPropertyIds.PROP_PROTOCOL_SERVICES_SUPPORTED] = One(services);
            device[BacnetPropertyIds.PROP_MAX_APDU_LENGTH_ACCEPTED] = One(1476u);
            device[BacnetPropertyIds.PROP_SEGMENTATION_SUPPORTED] = Enumerated((uint)BacnetSegmentations.SEGMENTATION_NONE);
            Add(new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_INPUT, 1), "Room Temperature", new BacnetValue(21.5f), 62);
            Add(new BacnetObjectId(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 2), "Setpoint", new BacnetValue(20f), 62, true);
            Add(new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_OUTPUT, 3), "Pump", Enumerated(0)[0], null, true);
            device[BacnetPropertyIds.PROP_OBJECT_LIST] = mObjects.Keys.Select(x => new BacnetValue(x)).ToList();
        }

        public BacnetObjectId DeviceId { get; }

        public int Port => ((BacnetIpUdpProtocolTransport)mClient.Transport).LocalPort;

        /// <summary>Every request received but I-Am, e.g. "WriteProperty OBJECT_BINARY_OUTPUT:3 PROP_PRESENT_VALUE 1 priority 8".</summary>
        public string[] Requests
        {
            get { lock (this) return mRequests.ToArray(); }
        }

        public int Subscriptions
        {
            get { lock (this) return mSubscriptions.Count; }
        }

        public void Start()
        {
            mClient.OnWhoIs += (sender, adr, low, high) =>
            {
                Log($"WhoIs {low}-{high}");
                if (low < 0 || (low <= DeviceId.instance && DeviceId.instance <= high))
                {
                    mClient.Iam(DeviceId.instance, BacnetSegmentations.SEGMENTATION_NONE, adr);
                }
            };
            mClient.OnReadPropertyRequest += OnReadProperty;
            mClient.OnReadPropertyMultipleRequest += OnReadPropertyMultiple;
            mClient.OnWritePropertyRequest += OnWriteProperty;
            mClient.OnSubscribeCOV += OnSubscribeCOV;
            mClient.Start();
        }

        public object GetPresentValue(uint instance)
        {
            lock (this) return Object(instance)[BacnetPropertyIds.PROP_PRESENT_VALUE][0].Value;
        }

        /// <summary>The priority array of a commandable object (slot 0 is priority 1; null: relinquished).</summary>
        public BacnetValue?[] GetPriorityArray(uint instance)
        {
            lock (this) return (BacnetValue?[])mPriorities[Id(instance)].Clone();
        }

        /// <summary>Changes a present value as the device's input does; subscribers are notified.</summary>
        public void SetPresentValue(uint instance, object value)
        {
            BacnetValue present;
            lock (this)
            {
                present = Object(instance)[BacnetPropertyIds.PROP_PRESENT_VALUE][0];
                present = new BacnetValue(present.Tag, Convert.ChangeType(value, present.Value.GetType()));
                Object(instance)[BacnetPropertyIds.PROP_PRESENT_VALUE] = new List<BacnetValue> { present };
            }

            Notify(Id(instance));
        }

        private Dictionary<BacnetPropertyIds, IList<BacnetValue>> Object(uint instance)
        {
            return mObjects[Id(instance)];
        }

        private BacnetObjectId Id(uint instance)
        {
            return mObjects.Keys.First(x => x.instance == instance && x.type != BacnetObjectTypes.OBJECT_DEVICE);
        }

        private Dictionary<BacnetPropertyIds, IList<BacnetValue>> Add(BacnetObjectId id, string name, BacnetValue? presentValue, uint? units, bool commandable = false)
        {
            var properties = new Dictionary<BacnetPropertyIds, IList<BacnetValue>>
            {
                [BacnetPropertyIds.PROP_OBJECT_IDENTIFIER] = One(id),
                [BacnetPropertyIds.PROP_OBJECT_NAME] = One(name),
                [BacnetPropertyIds.PROP_OBJECT_TYPE] = Enumerated((uint)id.type),
                [BacnetPropertyIds.PROP_DESCRIPTION] = One(name + " of the stand-in"),
            };
            mObjects[id] = properties;
            if (presentValue is null)
            {
                return properties;
            }

            properties[BacnetPropertyIds.PROP_PRESENT_VALUE] = new List<BacnetValue> { presentValue.Value };
            properties[BacnetPropertyIds.PROP_STATUS_FLAGS] = One(BacnetBitString.Parse("0000"));
            properties[BacnetPropertyIds.PROP_EVENT_STATE] = Enumerated(0);
            properties[BacnetPropertyIds.PROP_OUT_OF_SERVICE] = One(false);
            if (units is not null)
            {
                properties[BacnetPropertyIds.PROP_UNITS] = Enumerated(units.Value);
            }

            if (commandable)
            {
                mPriorities[id] = new BacnetValue?[16];
                properties[BacnetPropertyIds.PROP_RELINQUISH_DEFAULT] = new List<BacnetValue> { presentValue.Value };
            }

            return properties;
        }

        private static IList<BacnetValue> One(object value)
        {
            return new List<BacnetValue> { new BacnetValue(value) };
        }

        private static IList<BacnetValue> Enumerated(uint value)
        {
            return new List<BacnetValue> { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, value) };
        }

        private void Log(string request)
        {
            lock (this) mRequests.Add(request);
        }

        /// <summary>A property's values, or the error of an unknown object, property or array index.</summary>
        private IList<BacnetValue> Read(BacnetObjectId id, BacnetPropertyReference reference)
        {
            lock (this)
            {
                // Device instance 4194303 is "this device", for a reader that does not know its instance yet.
                id = id.type == BacnetObjectTypes.OBJECT_DEVICE && id.instance == 4194303 ? DeviceId : id;
                if (!mObjects.TryGetValue(id, out var properties))
                {
                    return Error(BacnetErrorClasses.ERROR_CLASS_OBJECT, BacnetErrorCodes.ERROR_CODE_UNKNOWN_OBJECT);
                }

                IList<BacnetValue> values;
                var property = (BacnetPropertyIds)reference.propertyIdentifier;
                if (property == BacnetPropertyIds.PROP_PRIORITY_ARRAY && mPriorities.TryGetValue(id, out var priorities))
                {
                    values = priorities.Select(x => x ?? new BacnetValue(null)).ToList();
                }
                else if (!properties.TryGetValue(property, out values))
                {
                    return Error(BacnetErrorClasses.ERROR_CLASS_PROPERTY, BacnetErrorCodes.ERROR_CODE_UNKNOWN_PROPERTY);
                }

                if (reference.propertyArrayIndex == uint.MaxValue)
                {
                    return values.ToList();
                }

                if (property != BacnetPropertyIds.PROP_OBJECT_LIST && property != BacnetPropertyIds.PROP_PRIORITY_ARRAY)
                {
                    return Error(BacnetErrorClasses.ERROR_CLASS_PROPERTY, BacnetErrorCodes.ERROR_CODE_PROPERTY_IS_NOT_AN_ARRAY);
                }

                return reference.propertyArrayIndex == 0 ? new List<BacnetValue> { new BacnetValue((uint)values.Count) }
                    : reference.propertyArrayIndex <= values.Count ? new List<BacnetValue> { values[(int)reference.propertyArrayIndex - 1] }
                    : Error(BacnetErrorClasses.ERROR_CLASS_PROPERTY, BacnetErrorCodes.ERROR_CODE_INVALID_ARRAY_INDEX);
            }
        }

        private static IList<BacnetValue> Error(BacnetErrorClasses errorClass, BacnetErrorCodes errorCode)
        {
            return One(new BacnetError(errorClass, errorCode));
        }

        private void OnReadProperty(BacnetClient sender, BacnetAddress adr, byte invokeId, BacnetObjectId objectId, BacnetPropertyReference property, BacnetMaxSegments maxSegments, BacnetMaxAdpu maxApdu)
        {
            Log($"ReadProperty {objectId} {property}");
            var values = Read(objectId, property);
            if (values[0].Value is BacnetError error)
            {
                sender.ErrorResponse(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY, invokeId, error.error_class, error.error_code);
                return;
            }

            sender.ReadPropertyResponse(adr, invokeId, null, maxApdu, objectId, property, values);
        }

        private void OnReadPropertyMultiple(BacnetClient sender, BacnetAddress adr, byte invokeId, IList<BacnetReadAccessSpecification> properties, BacnetMaxSegments maxSegments, BacnetMaxAdpu maxApdu)
        {
            Log("ReadPropertyMultiple " + string.Join(", ", properties));
            List<BacnetReadAccessResult> results;
            lock (this) results = properties.Select(specification => new BacnetReadAccessResult(specification.objectIdentifier, specification.propertyReferences
                .SelectMany(reference => IsAll(reference) && mObjects.TryGetValue(specification.objectIdentifier, out var all)
                    ? all.Keys.Concat(mPriorities.ContainsKey(specification.objectIdentifier) ? new[] { BacnetPropertyIds.PROP_PRIORITY_ARRAY } : new BacnetPropertyIds[0])
                        .Select(x => new BacnetPropertyReference((uint)x, uint.MaxValue))
                    : new[] { reference })
                .Select(reference => new BacnetPropertyValue { property = reference, value = Read(specification.objectIdentifier, reference) }).ToList())).ToList();
            sender.ReadPropertyMultipleResponse(adr, invokeId, null, maxApdu, results);
        }

        private static bool IsAll(BacnetPropertyReference reference)
        {
            var property = (BacnetPropertyIds)reference.propertyIdentifier;
            return property is BacnetPropertyIds.PROP_ALL or BacnetPropertyIds.PROP_REQUIRED or BacnetPropertyIds.PROP_OPTIONAL;
        }

        private void OnWriteProperty(BacnetClient sender, BacnetAddress adr, byte invokeId, BacnetObjectId objectId, BacnetPropertyValue value, BacnetMaxSegments maxSegments)
        {
            Log($"WriteProperty {objectId} {value.property} {string.Join(",", value.value.Select(x => x.Value ?? "NULL"))} priority {value.priority}");
            BacnetError? error = null;
            lock (this)
            {
                if (!mObjects.TryGetValue(objectId, out var properties))
                {
                    error = new BacnetError(BacnetErrorClasses.ERROR_CLASS_OBJECT, BacnetErrorCodes.ERROR_CODE_UNKNOWN_OBJECT);
                }
                else if (value.property.propertyIdentifier != (uint)BacnetPropertyIds.PROP_PRESENT_VALUE || !mPriorities.TryGetValue(objectId, out var priorities))
                {
                    error = new BacnetError(BacnetErrorClasses.ERROR_CLASS_PROPERTY, BacnetErrorCodes.ERROR_CODE_WRITE_ACCESS_DENIED);
                }
                else if (value.value.Count != 1 || (value.value[0].Tag != BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL && value.value[0].Tag != properties[BacnetPropertyIds.PROP_RELINQUISH_DEFAULT][0].Tag))
                {
                    error = new BacnetError(BacnetErrorClasses.ERROR_CLASS_PROPERTY, BacnetErrorCodes.ERROR_CODE_INVALID_DATA_TYPE);
                }
                else if (value.priority > 16)
                {
                    error = new BacnetError(BacnetErrorClasses.ERROR_CLASS_PROPERTY, BacnetErrorCodes.ERROR_CODE_VALUE_OUT_OF_RANGE);
                }
                else
                {
                    priorities[(value.priority == 0 ? 16 : value.priority) - 1] = value.value[0].Tag == BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL ? null : value.value[0];
                    properties[BacnetPropertyIds.PROP_PRESENT_VALUE] = new List<BacnetValue> { priorities.FirstOrDefault(x => x is not null) ?? properties[BacnetPropertyIds.PROP_RELINQUISH_DEFAULT][0] };
                }
            }

            if (error is { } e)
            {
                sender.ErrorResponse(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_WRITE_PROPERTY, invokeId, e.error_class, e.error_code);
                return;
            }

            sender.SimpleAckResponse(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_WRITE_PROPERTY, invokeId);
            // Subscribers are notified after every accepted write, even when the present value
            // stays the same, and no COV increment is applied. A BACnet device notifies only on a
            // change, and for an analog object only when the change reaches its COV_Increment.
            Notify(objectId);
        }

        private void OnSubscribeCOV(BacnetClient sender, BacnetAddress adr, byte invokeId, uint processId, BacnetObjectId objectId, bool cancel, bool confirmed, uint lifetime, BacnetMaxSegments maxSegments)
        {
            Log($"SubscribeCOV {objectId} process {processId}{(cancel ? " cancel" : $" lifetime {lifetime}")}");
            lock (this)
            {
                if (!mObjects.TryGetValue(objectId, out var properties) || !properties.ContainsKey(BacnetPropertyIds.PROP_PRESENT_VALUE))
                {
                    sender.ErrorResponse(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_SUBSCRIBE_COV, invokeId, BacnetErrorClasses.ERROR_CLASS_OBJECT, BacnetErrorCodes.ERROR_CODE_UNKNOWN_OBJECT);
                    return;
                }

                mSubscriptions.RemoveAll(x => x.Address.Equals(adr) && x.ProcessId == processId && x.ObjectId.Equals(objectId));
                if (!cancel)
                {
                    // The request's confirmed flag is not stored, so every subscriber is notified
                    // the same way. A BACnet device sends confirmed notifications to a subscriber
                    // that asked for them.
                    mSubscriptions.Add(new Subscription { Address = adr, ProcessId = processId, ObjectId = objectId, Until = lifetime == 0 ? DateTime.MaxValue : DateTime.UtcNow.AddSeconds(lifetime) });
                }
            }

            sender.SimpleAckResponse(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_SUBSCRIBE_COV, invokeId);
            if (!cancel)
            {
                Notify(objectId);
            }
        }

        /// <summary>Sends the object's present value and status flags to its subscribers whose lifetime has not run out.</summary>
        private void Notify(BacnetObjectId objectId)
        {
            Subscription[] subscribers;
            List<BacnetPropertyValue> values;
            lock (this)
            {
                mSubscriptions.RemoveAll(x => x.Until < DateTime.UtcNow);
                subscribers = mSubscriptions.Where(x => x.ObjectId.Equals(objectId)).ToArray();
                values = new[] { BacnetPropertyIds.PROP_PRESENT_VALUE, BacnetPropertyIds.PROP_STATUS_FLAGS }
                    .Select(x => new BacnetPropertyValue { property = new BacnetPropertyReference((uint)x, uint.MaxValue), value = mObjects[objectId][x] }).ToList();
            }

            foreach (var subscriber in subscribers)
            {
                uint remaining = subscriber.Until == DateTime.MaxValue ? 0 : (uint)(subscriber.Until - DateTime.UtcNow).TotalSeconds;
                mClient.Notify(subscriber.Address, subscriber.ProcessId, DeviceId.instance, objectId, remaining, values);
            }
        }

        public void Dispose()
        {
            mClient.Dispose();
        }
    }
}
