// Stands in for SIPSorcery.Net's RTCDataChannel and DataChannelPayloadProtocols (only the members 021 and 038 call).
using System;

namespace SIPSorcery.Net
{
    /// <summary>How a data channel message's payload is to be read (its SCTP payload protocol).</summary>
    public enum DataChannelPayloadProtocols : uint
    {
        WebRTC_DCEP = 50,
        WebRTC_String = 51,
        WebRTC_Binary = 53,
        WebRTC_String_Empty = 56,
        WebRTC_Binary_Empty = 57,
    }

    /// <summary>The state of a data channel.</summary>
    public enum RTCDataChannelState
    {
        connecting,
        open,
        closing,
        closed,
    }

    /// <summary>
    /// A WebRTC data channel of a peer connection. No peer connection (ICE, DTLS, SCTP) is made by
    /// this stand-in, so a channel never opens and sending on it fails.
    /// </summary>
    public class RTCDataChannel
    {
        public RTCDataChannel(string label)
        {
            this.label = label ?? "";
        }

        public string label { get; }

        public RTCDataChannelState readyState { get; private set; } = RTCDataChannelState.connecting;

        public void send(byte[] data)
        {
            if (readyState != RTCDataChannelState.open)
            {
                throw new InvalidOperationException($"The data channel '{label}' is not open.");
            }
        }

        public void close()
        {
            readyState = RTCDataChannelState.closed;
        }
    }
}
