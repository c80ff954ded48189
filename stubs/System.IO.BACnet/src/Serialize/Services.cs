// Stands for the BACnet library's service encoding (ASHRAE 135 clauses 13, 15, 16, 21): the service data of the
// requests and acknowledgements the client and a device exchange.
using System.Collections.Generic;
using System.Linq;

namespace System.IO.BACnet.Serialize
{
    public static class Services
    {
        /// <summary>Who-Is: optional [0] low and [1] high device instance limits, both or neither.</summary>
        public static void EncodeWhoIs(List<byte> b, int lowLimit, int highLimit)
        {
            // The limits are checked only for being non-negative. The library also leaves both out
            // when either is above the largest instance number, 4194303.
            if (lowLimit >= 0 && highLimit >= 0)
            {
                Asn1.EncodeContextUnsigned(b, 0, (uint)lowLimit);
                Asn1.EncodeContextUnsigned(b, 1, (uint)highLimit);
            }
        }

        public static void DecodeWhoIs(Decoder d, out int lowLimit, out int highLimit)
        {
            lowLimit = (int?)d.OptionalUnsigned(0) ?? -1;
            highLimit = (int?)d.OptionalUnsigned(1) ?? -1;
        }

        /// <summary>I-Am: the device's object id, max APDU length, segmentation and vendor id, all application-tagged.</summary>
        public static void EncodeIam(List<byte> b, uint deviceId, uint maxApdu, BacnetSegmentations segmentation, ushort vendorId)
        {
            Asn1.EncodeApplicationValue(b, new BacnetValue(new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, deviceId)));
            Asn1.EncodeApplicationValue(b, new BacnetValue(maxApdu));
            Asn1.EncodeApplicationValue(b, new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, (uint)segmentation));
            Asn1.EncodeApplicationValue(b, new BacnetValue((uint)vendorId));
        }

        public static void DecodeIam(Decoder d, out uint deviceId, out uint maxApdu, out BacnetSegmentations segmentation, out ushort vendorId)
        {
            deviceId = ((BacnetObjectId)d.ApplicationValue().Value).instance;
            maxApdu = d.ApplicationUnsigned();
            segmentation = (BacnetSegmentations)d.ApplicationUnsigned();
            vendorId = (ushort)d.ApplicationUnsigned();
        }

        /// <summary>ReadProperty: [0] object, [1] property, [2] array index when one is given.</summary>
        public static void EncodeReadProperty(List<byte> b, BacnetObjectId objectId, BacnetPropertyReference property)
        {
            Asn1.EncodeContextObjectId(b, 0, objectId);
            EncodeReference(b, property, 1);
        }

        public static void DecodeReadProperty(Decoder d, out BacnetObjectId objectId, out BacnetPropertyReference property)
        {
            objectId = d.ContextObjectId(0);
            property = DecodeReference(d, 1);
        }

        /// <summary>ReadProperty-ACK: the request's parameters, then [3] the values.</summary>
        public static void EncodeReadPropertyAcknowledge(List<byte> b, BacnetObjectId objectId, BacnetPropertyReference property, IEnumerable<BacnetValue> values)
        {
            EncodeReadProperty(b, objectId, property);
            EncodeValues(b, 3, values);
        }

        public static IList<BacnetValue> DecodeReadPropertyAcknowledge(Decoder d)
        {
            DecodeReadProperty(d, out _, out _);
            d.Opening(3);
            return d.ValuesUntilClosing(3);
        }

        /// <summary>ReadPropertyMultiple: per object [0] its id and [1] its property references ([0] id, [1] index).</summary>
        public static void EncodeReadPropertyMultiple(List<byte> b, IEnumerable<BacnetReadAccessSpecification> specifications)
        {
            foreach (var specification in specifications)
            {
                Asn1.EncodeContextObjectId(b, 0, specification.objectIdentifier);
                Asn1.EncodeOpeningTag(b, 1);
                foreach (var property in specification.propertyReferences)
                {
                    EncodeReference(b, property, 0);
                }

                Asn1.EncodeClosingTag(b, 1);
            }
        }

        public static IList<BacnetReadAccessSpecification> DecodeReadPropertyMultiple(Decoder d)
        {
            var specifications = new List<BacnetReadAccessSpecification>();
            while (!d.AtEnd)
            {
                var id = d.ContextObjectId(0);
                var references = new List<BacnetPropertyReference>();
                d.Opening(1);
                while (!d.IsClosing(1))
                {
                    references.Add(DecodeReference(d, 0));
                }

                d.Closing(1);
                specifications.Add(new BacnetReadAccessSpecification(id, references));
            }

            return specifications;
        }

        /// <summary>
        /// ReadPropertyMultiple-ACK: per object [0] its id and [1] its results: [2] property, [3] index, then [4] the
        /// values or [5] the error (a value list holding one BacnetError).
        /// </summary>
        public static void EncodeReadPropertyMultipleAcknowledge(List<byte> b, IEnumerable<BacnetReadAccessResult> results)
        {
            foreach (var result in results)
            {
                Asn1.EncodeContextObjectId(b, 0, result.objectIdentifier);
                Asn1.EncodeOpeningTag(b, 1);
                foreach (var value in result.values)
                {
                    EncodeReference(b, value.property, 2);
                    if (value.value?.FirstOrDefault().Value is BacnetError error)
                    {
                        Asn1.EncodeOpeningTag(b, 5);
                        EncodeError(b, error.error_class, error.error_code);
                        Asn1.EncodeClosingTag(b, 5);
                    }
                    else
                    {
                        EncodeValues(b, 4, value.value ?? new BacnetValue[0]);
                    }
                }

                Asn1.EncodeClosingTag(b, 1);
            }
        }

        public static IList<BacnetReadAccessResult> DecodeReadPropertyMultipleAcknowledge(Decoder d)
        {
            var results = new List<BacnetReadAccessResult>();
            while (!d.AtEnd)
            {
                var id = d.ContextObjectId(0);
                var values = new List<BacnetPropertyValue>();
                d.Opening(1);
                while (!d.IsClosing(1))
                {
                    var value = new BacnetPropertyValue { property = DecodeReference(d, 2) };
                    if (d.IsOpening(5))
                    {
                        d.Opening(5);
                        value.value = new List<BacnetValue> { new BacnetValue(DecodeError(d)) };
                        d.Closing(5);
                    }
                    else
                    {
                        d.Opening(4);
                        value.value = d.ValuesUntilClosing(4);
                    }

                    values.Add(value);
                }

                d.Closing(1);
                results.Add(new BacnetReadAccessResult(id, values));
            }

            return results;
        }

        /// <summary>WriteProperty: [0] object, [1] property, [2] index, [3] the values, [4] the priority (1-16) when one is given.</summary>
        public static void EncodeWriteProperty(List<byte> b, BacnetObjectId objectId, BacnetPropertyValue value)
        {
            Asn1.EncodeContextObjectId(b, 0, objectId);
            EncodeReference(b, value.property, 1);
            EncodeValues(b, 3, value.value);
            if (value.priority > 0)
            {
                Asn1.EncodeContextUnsigned(b, 4, value.priority);
            }
        }

        public static BacnetPropertyValue DecodeWriteProperty(Decoder d, out BacnetObjectId objectId)
        {
            objectId = d.ContextObjectId(0);
            var value = new BacnetPropertyValue { property = DecodeReference(d, 1) };
            d.Opening(3);
            value.value = d.ValuesUntilClosing(3);
            value.priority = (byte)(d.OptionalUnsigned(4) ?? 0);
            return value;
        }

        /// <summary>
        /// SubscribeCOV: [0] subscriber process id, [1] monitored object, then [2] confirmed notifications and
        /// [3] lifetime in seconds, both left out to cancel the subscription.
        /// </summary>
        public static void EncodeSubscribeCOV(List<byte> b, uint subscriberProcessId, BacnetObjectId objectId, bool cancel, bool issueConfirmedNotifications, uint lifetime)
        {
            Asn1.EncodeContextUnsigned(b, 0, subscriberProcessId);
            Asn1.EncodeContextObjectId(b, 1, objectId);
            if (!cancel)
            {
                Asn1.EncodeContextBoolean(b, 2, issueConfirmedNotifications);
                Asn1.EncodeContextUnsigned(b, 3, lifetime);
            }
        }

        public static void DecodeSubscribeCOV(Decoder d, out uint subscriberProcessId, out BacnetObjectId objectId, out bool cancel, out bool issueConfirmedNotifications, out uint lifetime)
        {
            subscriberProcessId = d.ContextUnsigned(0);
            objectId = d.ContextObjectId(1);
            cancel = !d.IsContext(2);
            issueConfirmedNotifications = !cancel && d.ContextBoolean(2);
            lifetime = d.OptionalUnsigned(3) ?? 0;
        }

        /// <summary>
        /// COVNotification: [0] subscriber process id, [1] initiating device, [2] monitored object, [3] time remaining,
        /// [4] the values ([0] property, [1] index, [2] value, [3] priority).
        /// </summary>
        public static void EncodeCOVNotify(List<byte> b, uint subscriberProcessId, uint deviceId, BacnetObjectId objectId, uint timeRemaining, IEnumerable<BacnetPropertyValue> values)
        {
            Asn1.EncodeContextUnsigned(b, 0, subscriberProcessId);
            Asn1.EncodeContextObjectId(b, 1, new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, deviceId));
            Asn1.EncodeContextObjectId(b, 2, objectId);
            Asn1.EncodeContextUnsigned(b, 3, timeRemaining);
            Asn1.EncodeOpeningTag(b, 4);
            foreach (var value in values)
            {
                EncodeReference(b, value.property, 0);
                EncodeValues(b, 2, value.value);
                if (value.priority > 0)
                {
                    Asn1.EncodeContextUnsigned(b, 3, value.priority);
                }
            }

            Asn1.EncodeClosingTag(b, 4);
        }

        public static List<BacnetPropertyValue> DecodeCOVNotify(Decoder d, out uint subscriberProcessId, out BacnetObjectId deviceId, out BacnetObjectId objectId, out uint timeRemaining)
        {
            subscriberProcessId = d.ContextUnsigned(0);
            deviceId = d.ContextObjectId(1);
            objectId = d.ContextObjectId(2);
            timeRemaining = d.ContextUnsigned(3);
            var values = new List<BacnetPropertyValue>();
            d.Opening(4);
            while (!d.IsClosing(4))
            {
                var value = new BacnetPropertyValue { property = DecodeReference(d, 0) };
                d.Opening(2);
                value.value = d.ValuesUntilClosing(2);
                value.priority = (byte)(d.OptionalUnsigned(3) ?? 0);
                values.Add(value);
            }

            d.Closing(4);
            return values;
        }

        /// <summary>
        /// EventNotification up to its to-state: [0] process id, [1] initiating device, [2] event object, [3] time
        /// stamp ([0] time, [1] sequence number or [2] date and time), [4] notification class, [5] priority, [6] event
        /// type, [7] message, [8] notify type, [9] ack required, [10] from state, [11] to state.
        /// </summary>
        public static BacnetEventNotificationData DecodeEventNotify(Decoder d)
        {
            var data = new BacnetEventNotificationData
            {
                processIdentifier = d.ContextUnsigned(0),
                initiatingObjectIdentifier = d.ContextObjectId(1),
                eventObjectIdentifier = d.ContextObjectId(2),
            };
            d.Opening(3);
            if (d.IsOpening(2))
            {
                d.Opening(2);
                var date = (DateTime)d.ApplicationValue().Value;
                data.timeStamp = date.Date + ((DateTime)d.ApplicationValue().Value).TimeOfDay;
                d.Closing(2);
            }
            else
            {
                // A time of today, or a sequence number (no time): the stamp stays empty.
                var stamp = d.ApplicationValue();
                data.timeStamp = stamp.Value is DateTime time ? DateTime.Today + time.TimeOfDay : default;
            }

            d.Closing(3);
            data.notificationClass = d.ContextUnsigned(4);
            data.priority = (byte)d.ContextUnsigned(5);
            data.eventType = d.ContextUnsigned(6);
            data.messageText = d.IsContext(7) ? d.ContextString(7) : null;
            data.notifyType = (BacnetNotifyTypes)d.ContextUnsigned(8);
            data.ackRequired = d.IsContext(9) && d.ContextBoolean(9);
            data.fromState = (BacnetEventStates)(d.OptionalUnsigned(10) ?? 0);
            data.toState = (BacnetEventStates)d.ContextUnsigned(11);
            return data;
        }

        /// <summary>The Error PDU's service data (and a [5] error's content): class and code, application-tagged enumerations.</summary>
        public static void EncodeError(List<byte> b, BacnetErrorClasses errorClass, BacnetErrorCodes errorCode)
        {
            Asn1.EncodeApplicationValue(b, new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, (uint)errorClass));
            Asn1.EncodeApplicationValue(b, new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, (uint)errorCode));
        }

        public static BacnetError DecodeError(Decoder d)
        {
            return new BacnetError((BacnetErrorClasses)d.ApplicationUnsigned(), (BacnetErrorCodes)d.ApplicationUnsigned());
        }

        private static void EncodeReference(List<byte> b, BacnetPropertyReference property, byte tagNumber)
        {
            Asn1.EncodeContextUnsigned(b, tagNumber, property.propertyIdentifier);
            if (property.propertyArrayIndex != uint.MaxValue)
            {
                Asn1.EncodeContextUnsigned(b, (byte)(tagNumber + 1), property.propertyArrayIndex);
            }
        }

        private static BacnetPropertyReference DecodeReference(Decoder d, byte tagNumber)
        {
            return new BacnetPropertyReference(d.ContextUnsigned(tagNumber), d.OptionalUnsigned((byte)(tagNumber + 1)) ?? uint.MaxValue);
        }

        private static void EncodeValues(List<byte> b, byte tagNumber, IEnumerable<BacnetValue> values)
        {
            Asn1.EncodeOpeningTag(b, tagNumber);
            foreach (var value in values)
            {
                Asn1.EncodeApplicationValue(b, value);
            }

            Asn1.EncodeClosingTag(b, tagNumber);
        }
    }
}
