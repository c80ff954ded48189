// Stands for the BACnet library's client (ASHRAE 135 clauses 5, 6, 20): the NPDU and APDU around the services,
// confirmed requests with invoke ids, retries and segmented acknowledgements, the answers a device sends, and
// events for the requests and notifications it receives. A confirmed request no handler takes is rejected.
using System.Collections.Generic;
using System.IO.BACnet.Serialize;
using System.Linq;

namespace System.IO.BACnet
{
    /// <summary>
    /// In this stub, outgoing frames get an NPDU header, and confirmed requests wait in a pending
    /// table keyed by invoke id until OnReceived matches an answer from the same address. Once
    /// Start has hooked the transport, received requests and notifications are decoded and raised
    /// as events. It does less than the library's client: it never sends a segmented message, it
    /// aborts any segmented request it receives, and it serves only the read, write, COV and event
    /// services shown, where the library handles many more.
    /// </summary>
    public class BacnetClient : IDisposable
    {
        private readonly Dictionary<byte, BacnetAsyncResult> mPending = new Dictionary<byte, BacnetAsyncResult>();
        private byte mInvokeId;

        public BacnetClient(int port = 0xBAC0, int timeout = 1000, int retries = 3) : this(new BacnetIpUdpProtocolTransport(port), timeout, retries)
        {
        }

        public BacnetClient(IBacnetTransport transport, int timeout = 1000, int retries = 3)
        {
            Transport = transport;
            Timeout = timeout;
            Retries = retries;
        }

        public delegate void IamHandler(BacnetClient sender, BacnetAddress adr, uint deviceId, uint maxAPDU, BacnetSegmentations segmentation, ushort vendorId);
        public delegate void WhoIsHandler(BacnetClient sender, BacnetAddress adr, int lowLimit, int highLimit);
        public delegate void COVNotificationHandler(BacnetClient sender, BacnetAddress adr, byte invokeId, uint subscriberProcessIdentifier, BacnetObjectId initiatingDeviceIdentifier, BacnetObjectId monitoredObjectIdentifier, uint timeRemaining, bool needConfirm, ICollection<BacnetPropertyValue> values, BacnetMaxSegments maxSegments);
        public delegate void EventNotificationCallbackHandler(BacnetClient sender, BacnetAddress adr, byte invokeId, BacnetEventNotificationData eventData, bool needConfirm);
        public delegate void ReadPropertyRequestHandler(BacnetClient sender, BacnetAddress adr, byte invokeId, BacnetObjectId objectId, BacnetPropertyReference property, BacnetMaxSegments maxSegments, BacnetMaxAdpu maxApdu);
        public delegate void ReadPropertyMultipleRequestHandler(BacnetClient sender, BacnetAddress adr, byte invokeId, IList<BacnetReadAccessSpecification> properties, BacnetMaxSegments maxSegments, BacnetMaxAdpu maxApdu);
        public delegate void WritePropertyRequestHandler(BacnetClient sender, BacnetAddress adr, byte invokeId, BacnetObjectId objectId, BacnetPropertyValue value, BacnetMaxSegments maxSegments);
        public delegate void SubscribeCOVRequestHandler(BacnetClient sender, BacnetAddress adr, byte invokeId, uint subscriberProcessIdentifier, BacnetObjectId monitoredObjectIdentifier, bool cancellationRequest, bool issueConfirmedNotifications, uint lifetime, BacnetMaxSegments maxSegments);

        public event IamHandler OnIam;
        public event WhoIsHandler OnWhoIs;
        public event COVNotificationHandler OnCOVNotification;
        public event EventNotificationCallbackHandler OnEventNotify;
        public event ReadPropertyRequestHandler OnReadPropertyRequest;
        public event ReadPropertyMultipleRequestHandler OnReadPropertyMultipleRequest;
        public event WritePropertyRequestHandler OnWritePropertyRequest;
        public event SubscribeCOVRequestHandler OnSubscribeCOV;

        public IBacnetTransport Transport { get; }

        /// <summary>Milliseconds to wait for a reply before a request is sent again.</summary>
        public int Timeout { get; set; }

        /// <summary>How many times a request is sent before it times out.</summary>
        public int Retries { get; set; }

        /// <summary>The priority (1-16) of the writes; 0 sends none.</summary>
        public uint WritePriority { get; set; }

        /// <summary>How many segments of an acknowledgement this client accepts; MAX_SEG0: unsegmented only.</summary>
        public BacnetMaxSegments MaxSegments { get; set; }

        /// <summary>The vendor identifier of this client's I-Am.</summary>
        public ushort VendorId { get; set; }

        public void Start()
        {
            Transport.MessageReceived += OnReceived;
            Transport.Start();
        }

        public void Dispose()
        {
            Transport.MessageReceived -= OnReceived;
            Transport.Dispose();
        }

        public int GetMaxApdu()
        {
            return GetMaxApdu(Transport.MaxAdpuLength);
        }

        /// <summary>The longest APDU both this client and a peer accepting maxApdu take.</summary>
        public int GetMaxApdu(BacnetMaxAdpu maxApdu)
        {
            int[] lengths = { 50, 128, 206, 480, 1024, 1476 };
            return lengths[Math.Min((int)maxApdu, Math.Min((int)Transport.MaxAdpuLength, lengths.Length - 1))];
        }

        public static int GetSegmentsCount(BacnetMaxSegments maxSegments)
        {
            // 2, 4, ... 64; MAX_SEG65: more than 64.
            return maxSegments == BacnetMaxSegments.MAX_SEG0 ? 0 : maxSegments == BacnetMaxSegments.MAX_SEG65 ? 0xFF : 1 << ((int)maxSegments >> 4);
        }

        #region Unconfirmed services and answers

        public void WhoIs(int lowLimit = -1, int highLimit = -1, BacnetAddress receiver = null)
        {
            SendUnconfirmed(receiver, BacnetUnconfirmedServices.SERVICE_UNCONFIRMED_WHO_IS, b => Services.EncodeWhoIs(b, lowLimit, highLimit));
        }

        public void Iam(uint deviceId, BacnetSegmentations segmentation = BacnetSegmentations.SEGMENTATION_NONE, BacnetAddress receiver = null)
        {
            SendUnconfirmed(receiver, BacnetUnconfirmedServices.SERVICE_UNCONFIRMED_I_AM, b => Services.EncodeIam(b, deviceId, (uint)GetMaxApdu(), segmentation, VendorId));
        }

        /// <summary>An unconfirmed COV notification to a subscriber.</summary>
        public void Notify(BacnetAddress adr, uint subscriberProcessIdentifier, uint initiatingDeviceIdentifier, BacnetObjectId monitoredObjectIdentifier, uint timeRemaining, IList<BacnetPropertyValue> values)
        {
            SendUnconfirmed(adr, BacnetUnconfirmedServices.SERVICE_UNCONFIRMED_COV_NOTIFICATION, b => Services.EncodeCOVNotify(b, subscriberProcessIdentifier, initiatingDeviceIdentifier, monitoredObjectIdentifier, timeRemaining, values));
        }

        /// <summary>
        /// This stub ignores the segmentation argument, so an acknowledgement longer than the
        /// requester's max APDU is answered with an abort. The library's client, given a
        /// segmentation taken from the request, splits such an answer into segments instead.
        /// </summary>
        public void ReadPropertyResponse(BacnetAddress adr, byte invokeId, object segmentation, BacnetMaxAdpu maxApdu, BacnetObjectId objectId, BacnetPropertyReference property, IEnumerable<BacnetValue> value)
        {
            ComplexAck(adr, invokeId, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY, maxApdu, b => Services.EncodeReadPropertyAcknowledge(b, objectId, property, value));
        }

        /// <summary>
        /// As in ReadPropertyResponse, segmentation is ignored here, and an answer that is too long
        /// becomes an abort rather than a segmented acknowledgement as in the library.
        /// </summary>
        public void ReadPropertyMultipleResponse(BacnetAddress adr, byte invokeId, object segmentation, BacnetMaxAdpu maxApdu, IList<BacnetReadAccessResult> values)
        {
            ComplexAck(adr, invokeId, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROP_MULTIPLE, maxApdu, b => Services.EncodeReadPropertyMultipleAcknowledge(b, values));
        }

        public void SimpleAckResponse(BacnetAddress adr, BacnetConfirmedServices service, byte invokeId)
        {
            Send(adr, false, b => b.AddRange(new[] { (byte)BacnetPduTypes.PDU_TYPE_SIMPLE_ACK, invokeId, (byte)service }));
        }

        public void ErrorResponse(BacnetAddress adr, BacnetConfirmedServices service, byte invokeId, BacnetErrorClasses errorClass, BacnetErrorCodes errorCode)
        {
            Send(adr, false, b =>
            {
                b.AddRange(new[] { (byte)BacnetPduTypes.PDU_TYPE_ERROR, invokeId, (byte)service });
                Services.EncodeError(b, errorClass, errorCode);
            });
        }

        public void AbortResponse(BacnetAddress adr, byte invokeId, BacnetAbortReason reason)
        {
            // Sent by the server: SRV set.
            Send(adr, false, b => b.AddRange(new[] { (byte)((byte)BacnetPduTypes.PDU_TYPE_ABORT | 1), invokeId, (byte)reason }));
        }

        private void RejectResponse(BacnetAddress adr, byte invokeId, BacnetRejectReason reason)
        {
            Send(adr, false, b => b.AddRange(new[] { (byte)BacnetPduTypes.PDU_TYPE_REJECT, invokeId, (byte)reason }));
        }

        /// <summary>An acknowledgement unsegmented, or an abort when it is longer than the requester accepts.</summary>
        private void ComplexAck(BacnetAddress adr, byte invokeId, BacnetConfirmedServices service, BacnetMaxAdpu maxApdu, Action<List<byte>> encode)
        {
            var apdu = new List<byte> { (byte)BacnetPduTypes.PDU_TYPE_COMPLEX_ACK, invokeId, (byte)service };
            encode(apdu);
            if (apdu.Count > GetMaxApdu(maxApdu))
            {
                AbortResponse(adr, invokeId, BacnetAbortReason.SEGMENTATION_NOT_SUPPORTED);
                return;
            }

            Send(adr, false, b => b.AddRange(apdu));
        }

        private void SendUnconfirmed(BacnetAddress receiver, BacnetUnconfirmedServices service, Action<List<byte>> encode)
        {
            Send(receiver, false, b =>
            {
                b.AddRange(new[] { (byte)BacnetPduTypes.PDU_TYPE_UNCONFIRMED_SERVICE_REQUEST, (byte)service });
                encode(b);
            });
        }

        private void Send(BacnetAddress receiver, bool expectingReply, Action<List<byte>> apdu)
        {
            byte[] frame = Frame(receiver, expectingReply, apdu);
            Transport.Send(frame, frame.Length, receiver ?? Transport.GetBroadcastAddress());
        }

        /// <summary>
        /// The transport's free header, the NPDU (version 1; control: 0x20 a destination network follows, 0x04 a reply
        /// is expected; for a station behind a router its network, MAC length and MAC, then the hop count 255), the APDU.
        /// </summary>
        private byte[] Frame(BacnetAddress receiver, bool expectingReply, Action<List<byte>> apdu)
        {
            var b = new List<byte>(new byte[Transport.HeaderLength]);
            BacnetAddress routed = receiver?.RoutedSource;
            b.Add(1);
            b.Add((byte)((routed is null ? 0 : 0x20) | (expectingReply ? 0x04 : 0)));
            if (routed is not null)
            {
                b.AddRange(new[] { (byte)(routed.net >> 8), (byte)routed.net, (byte)routed.adr.Length });
                b.AddRange(routed.adr);
                b.Add(255);
            }

            apdu(b);
            return b.ToArray();
        }

        #endregion

        #region Confirmed requests

        /// <summary>
        /// This stub ignores waitForTransmit and sends the request at once. In the library the flag
        /// makes the call wait until the frame has been transmitted. The same holds for the other
        /// Begin methods.
        /// </summary>
        public IAsyncResult BeginReadPropertyRequest(BacnetAddress adr, BacnetObjectId objectId, BacnetPropertyIds propertyId, bool waitForTransmit = false, byte invokeId = 0, uint arrayIndex = uint.MaxValue)
        {
            return BeginConfirmed(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY, invokeId, b => Services.EncodeReadProperty(b, objectId, new BacnetPropertyReference((uint)propertyId, arrayIndex)));
        }

        public void EndReadPropertyRequest(IAsyncResult result, out IList<BacnetValue> valueList, out Exception ex)
        {
            valueList = End(result, out ex, d => Services.DecodeReadPropertyAcknowledge(d));
        }

        public bool ReadPropertyRequest(BacnetAddress adr, BacnetObjectId objectId, BacnetPropertyIds propertyId, out IList<BacnetValue> valueList, byte invokeId = 0, uint arrayIndex = uint.MaxValue)
        {
            EndReadPropertyRequest(BeginReadPropertyRequest(adr, objectId, propertyId, false, invokeId, arrayIndex), out valueList, out Exception ex);
            return ex is null && valueList is not null;
        }

        public IAsyncResult BeginReadPropertyMultipleRequest(BacnetAddress adr, BacnetObjectId objectId, IList<BacnetPropertyReference> propertyIdAndArrayIndex, bool waitForTransmit = false, byte invokeId = 0)
        {
            var specification = new BacnetReadAccessSpecification(objectId, propertyIdAndArrayIndex);
            return BeginConfirmed(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROP_MULTIPLE, invokeId, b => Services.EncodeReadPropertyMultiple(b, new[] { specification }));
        }

        public void EndReadPropertyMultipleRequest(IAsyncResult result, out IList<BacnetReadAccessResult> values, out Exception ex)
        {
            values = End(result, out ex, Services.DecodeReadPropertyMultipleAcknowledge);
        }

        public bool ReadPropertyMultipleRequest(BacnetAddress adr, BacnetObjectId objectId, IList<BacnetPropertyReference> propertyIdAndArrayIndex, out IList<BacnetReadAccessResult> values, byte invokeId = 0)
        {
            EndReadPropertyMultipleRequest(BeginReadPropertyMultipleRequest(adr, objectId, propertyIdAndArrayIndex, false, invokeId), out values, out Exception ex);
            return ex is null && values is not null;
        }

        /// <summary>Writes the values with the client's WritePriority (none when 0).</summary>
        public IAsyncResult BeginWritePropertyRequest(BacnetAddress adr, BacnetObjectId objectId, BacnetPropertyIds propertyId, IEnumerable<BacnetValue> valueList, bool waitForTransmit = false, byte invokeId = 0)
        {
            var value = new BacnetPropertyValue { property = new BacnetPropertyReference((uint)propertyId, uint.MaxValue), value = valueList.ToList(), priority = (byte)WritePriority };
            return BeginConfirmed(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_WRITE_PROPERTY, invokeId, b => Services.EncodeWriteProperty(b, objectId, value));
        }

        public void EndWritePropertyRequest(IAsyncResult result, out Exception ex)
        {
            End<object>(result, out ex, null);
        }

        public IAsyncResult BeginSubscribeCOVRequest(BacnetAddress adr, BacnetObjectId objectId, uint subscribeId, bool cancel, bool issueConfirmedNotifications, uint lifetime, bool waitForTransmit = false, byte invokeId = 0)
        {
            return BeginConfirmed(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_SUBSCRIBE_COV, invokeId, b => Services.EncodeSubscribeCOV(b, subscribeId, objectId, cancel, issueConfirmedNotifications, lifetime));
        }

        public void EndSubscribeCOVRequest(IAsyncResult result, out Exception ex)
        {
            End<object>(result, out ex, null);
        }

        /// <summary>
        /// Sends a Confirmed-Request PDU: 0x00 (0x02 when segmented acknowledgements are accepted), the max segments
        /// and max APDU accepted, the invoke id, the service and its data.
        /// </summary>
        private BacnetAsyncResult BeginConfirmed(BacnetAddress adr, BacnetConfirmedServices service, byte invokeId, Action<List<byte>> encode)
        {
            BacnetAsyncResult result;
            lock (mPending)
            {
                while (invokeId == 0 && mPending.ContainsKey(++mInvokeId))
                {
                }

                invokeId = invokeId == 0 ? mInvokeId : invokeId;
                byte[] frame = Frame(adr, true, b =>
                {
                    b.AddRange(new[] { (byte)(MaxSegments == BacnetMaxSegments.MAX_SEG0 ? 0 : (byte)BacnetPduTypes.SEGMENTED_RESPONSE_ACCEPTED), (byte)((byte)MaxSegments | (byte)Transport.MaxAdpuLength), invokeId, (byte)service });
                    encode(b);
                });
                result = new BacnetAsyncResult(this, adr, invokeId, frame);
                mPending[invokeId] = result;
            }

            result.Send();
            return result;
        }

        private T End<T>(IAsyncResult asyncResult, out Exception ex, Func<Decoder, T> decode) where T : class
        {
            var result = (BacnetAsyncResult)asyncResult;
            ex = result.Wait();
            if (ex is not null || decode is null)
            {
                return null;
            }

            try
            {
                return decode(new Decoder(result.Result, 0, result.Result.Length));
            }
            catch (Exception decodeError)
            {
                ex = decodeError;
                return null;
            }
        }

        internal void Forget(BacnetAsyncResult result)
        {
            lock (mPending)
            {
                if (mPending.TryGetValue(result.InvokeId, out var pending) && pending == result)
                {
                    mPending.Remove(result.InvokeId);
                }
            }
        }

        #endregion

        #region Receiving

        /// <summary>Reads the NPDU (a router's source network and MAC make the sender's RoutedSource) and its APDU.</summary>
        private void OnReceived(IBacnetTransport sender, byte[] buffer, int offset, int length, BacnetAddress source)
        {
            int end = offset + length;
            if (length < 2 || buffer[offset] != 1)
            {
                return;
            }

            byte control = buffer[offset + 1];
            int o = offset + 2;
            if ((control & 0x20) != 0)
            {
                o += 3 + buffer[o + 2];
            }

            if ((control & 0x08) != 0)
            {
                byte[] mac = buffer.Skip(o + 3).Take(buffer[o + 2]).ToArray();
                source.RoutedSource = new BacnetAddress(mac.Length == 1 ? BacnetAddressTypes.MSTP : mac.Length == 6 ? BacnetAddressTypes.IP : BacnetAddressTypes.Ethernet, (ushort)((buffer[o] << 8) | buffer[o + 1]), mac);
                o += 3 + mac.Length;
            }

            if ((control & 0x20) != 0)
            {
                o++;
            }

            // A network layer message carries no APDU.
            if ((control & 0x80) == 0 && o < end)
            {
                OnApdu(source, buffer, o, end);
            }
        }

        private void OnApdu(BacnetAddress source, byte[] buffer, int o, int end)
        {
            byte first = buffer[o];
            switch ((BacnetPduTypes)(first & 0xF0))
            {
                case BacnetPduTypes.PDU_TYPE_CONFIRMED_SERVICE_REQUEST:
                    OnConfirmedRequest(source, buffer, o, end);
                    break;
                case BacnetPduTypes.PDU_TYPE_UNCONFIRMED_SERVICE_REQUEST:
                    OnUnconfirmedRequest(source, (BacnetUnconfirmedServices)buffer[o + 1], new Decoder(buffer, o + 2, end));
                    break;
                case BacnetPduTypes.PDU_TYPE_SIMPLE_ACK:
                    Complete(source, buffer[o + 1], new byte[0], null);
                    break;
                case BacnetPduTypes.PDU_TYPE_COMPLEX_ACK:
                    OnComplexAck(source, buffer, o, end);
                    break;
                case BacnetPduTypes.PDU_TYPE_ERROR:
                    BacnetError error = Services.DecodeError(new Decoder(buffer, o + 3, end));
                    Complete(source, buffer[o + 1], null, new Exception($"Error from device: {error.error_class} - {error.error_code}"));
                    break;
                case BacnetPduTypes.PDU_TYPE_REJECT:
                    Complete(source, buffer[o + 1], null, new Exception("Reject from device: " + (BacnetRejectReason)buffer[o + 2]));
                    break;
                case BacnetPduTypes.PDU_TYPE_ABORT:
                    Complete(source, buffer[o + 1], null, new Exception("Abort from device: " + (BacnetAbortReason)buffer[o + 2]));
                    break;
            }
        }

        /// <summary>
        /// A ComplexACK: flags (0x08 segmented, 0x04 more follow), invoke id, for a segment its sequence number and the
        /// proposed window, the service. Each segment is acknowledged (window 1); one out of order is refused (NAK)
        /// naming the last one taken, and the data are read once the last segment has come.
        /// </summary>
        private void OnComplexAck(BacnetAddress source, byte[] buffer, int o, int end)
        {
            byte flags = buffer[o];
            byte invokeId = buffer[o + 1];
            if ((flags & (byte)BacnetPduTypes.SEGMENTED_MESSAGE) == 0)
            {
                Complete(source, invokeId, buffer.Skip(o + 3).Take(end - o - 3).ToArray(), null);
                return;
            }

            BacnetAsyncResult result = Pending(source, invokeId);
            if (result is null)
            {
                return;
            }

            byte sequence = buffer[o + 2];
            bool inOrder = sequence == result.NextSegment;
            if (inOrder)
            {
                result.Segments.AddRange(buffer.Skip(o + 5).Take(end - o - 5));
                result.NextSegment++;
            }

            Send(source, false, b => b.AddRange(new[] { (byte)((byte)BacnetPduTypes.PDU_TYPE_SEGMENT_ACK | (inOrder ? 0 : 2)), invokeId, (byte)(result.NextSegment - 1), (byte)1 }));
            if (inOrder && (flags & (byte)BacnetPduTypes.MORE_FOLLOWS) == 0)
            {
                Complete(source, invokeId, result.Segments.ToArray(), null);
            }
        }

        private BacnetAsyncResult Pending(BacnetAddress source, byte invokeId)
        {
            lock (mPending)
            {
                return mPending.TryGetValue(invokeId, out var result) && result.Address.Equals(source) ? result : null;
            }
        }

        private void Complete(BacnetAddress source, byte invokeId, byte[] data, Exception error)
        {
            Pending(source, invokeId)?.Complete(data, error);
        }

        private void OnUnconfirmedRequest(BacnetAddress source, BacnetUnconfirmedServices service, Decoder d)
        {
            switch (service)
            {
                case BacnetUnconfirmedServices.SERVICE_UNCONFIRMED_I_AM:
                    Services.DecodeIam(d, out uint deviceId, out uint maxApdu, out BacnetSegmentations segmentation, out ushort vendorId);
                    OnIam?.Invoke(this, source, deviceId, maxApdu, segmentation, vendorId);
                    break;
                case BacnetUnconfirmedServices.SERVICE_UNCONFIRMED_WHO_IS:
                    Services.DecodeWhoIs(d, out int lowLimit, out int highLimit);
                    OnWhoIs?.Invoke(this, source, lowLimit, highLimit);
                    break;
                case BacnetUnconfirmedServices.SERVICE_UNCONFIRMED_COV_NOTIFICATION:
                    OnCOVNotify(source, 0, d, false, BacnetMaxSegments.MAX_SEG0);
                    break;
                case BacnetUnconfirmedServices.SERVICE_UNCONFIRMED_EVENT_NOTIFICATION:
                    OnEventNotify?.Invoke(this, source, 0, Services.DecodeEventNotify(d), false);
                    break;
            }
        }

        /// <summary>
        /// A Confirmed-Request to this client: a segmented one is aborted (not supported), one whose data can't be
        /// read is rejected (invalid tag), as is one no handler takes (unrecognized service).
        /// </summary>
        private void OnConfirmedRequest(BacnetAddress source, byte[] buffer, int o, int end)
        {
            var maxSegments = (BacnetMaxSegments)(buffer[o + 1] & 0x70);
            var maxApdu = (BacnetMaxAdpu)(buffer[o + 1] & 0x0F);
            byte invokeId = buffer[o + 2];
            // The library's client collects the segments of a segmented Confirmed-Request and then
            // handles the whole request. This stub aborts at the first segment instead.
            if ((buffer[o] & (byte)BacnetPduTypes.SEGMENTED_MESSAGE) != 0)
            {
                AbortResponse(source, invokeId, BacnetAbortReason.SEGMENTATION_NOT_SUPPORTED);
                return;
            }

            var service = (BacnetConfirmedServices)buffer[o + 3];
            var d = new Decoder(buffer, o + 4, end);
            bool handled;
            try
            {
                handled = OnConfirmedService(source, invokeId, service, d, maxSegments, maxApdu);
            }
            catch (FormatException)
            {
                RejectResponse(source, invokeId, BacnetRejectReason.INVALID_TAG);
                return;
            }

            if (!handled)
            {
                RejectResponse(source, invokeId, BacnetRejectReason.UNRECOGNIZED_SERVICE);
            }
        }

        private bool OnConfirmedService(BacnetAddress source, byte invokeId, BacnetConfirmedServices service, Decoder d, BacnetMaxSegments maxSegments, BacnetMaxAdpu maxApdu)
        {
            switch (service)
            {
                case BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROPERTY when OnReadPropertyRequest is not null:
                    Services.DecodeReadProperty(d, out BacnetObjectId objectId, out BacnetPropertyReference property);
                    OnReadPropertyRequest(this, source, invokeId, objectId, property, maxSegments, maxApdu);
                    return true;
                case BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROP_MULTIPLE when OnReadPropertyMultipleRequest is not null:
                    OnReadPropertyMultipleRequest(this, source, invokeId, Services.DecodeReadPropertyMultiple(d), maxSegments, maxApdu);
                    return true;
                case BacnetConfirmedServices.SERVICE_CONFIRMED_WRITE_PROPERTY when OnWritePropertyRequest is not null:
                    BacnetPropertyValue value = Services.DecodeWriteProperty(d, out objectId);
                    OnWritePropertyRequest(this, source, invokeId, objectId, value, maxSegments);
                    return true;
                case BacnetConfirmedServices.SERVICE_CONFIRMED_SUBSCRIBE_COV when OnSubscribeCOV is not null:
                    Services.DecodeSubscribeCOV(d, out uint processId, out objectId, out bool cancel, out bool confirmed, out uint lifetime);
                    OnSubscribeCOV(this, source, invokeId, processId, objectId, cancel, confirmed, lifetime, maxSegments);
                    return true;
                case BacnetConfirmedServices.SERVICE_CONFIRMED_COV_NOTIFICATION when OnCOVNotification is not null:
                    OnCOVNotify(source, invokeId, d, true, maxSegments);
                    SimpleAckResponse(source, service, invokeId);
                    return true;
                case BacnetConfirmedServices.SERVICE_CONFIRMED_EVENT_NOTIFICATION when OnEventNotify is not null:
                    OnEventNotify(this, source, invokeId, Services.DecodeEventNotify(d), true);
                    SimpleAckResponse(source, service, invokeId);
                    return true;
                default:
                    return false;
            }
        }

        private void OnCOVNotify(BacnetAddress source, byte invokeId, Decoder d, bool needConfirm, BacnetMaxSegments maxSegments)
        {
            List<BacnetPropertyValue> values = Services.DecodeCOVNotify(d, out uint processId, out BacnetObjectId deviceId, out BacnetObjectId objectId, out uint timeRemaining);
            OnCOVNotification?.Invoke(this, source, invokeId, processId, deviceId, objectId, timeRemaining, needConfirm, values, maxSegments);
        }

        #endregion
    }
}
