using System;
using System.Threading.Tasks;
using SIPSorcery.Net;

namespace BOSCommon.Services.WebRTC
{
    /// <summary>
    /// A node's side of a WebRTC data channel session with the configurator (a setting object of the
    /// node). The peer connection (ICE, DTLS, SCTP) would come from SIPSorcery, which is not served:
    /// no offer can be made here, so no session opens; the licence's TunnelService gates the
    /// configurator's request for one anyway.
    /// </summary>
    [Serializable]
    public abstract class WebRTCNodeSessionBase
    {
        [NonSerialized]
        private RTCDataChannel mDataChannel;

        public WebRTCOffer GetOffer(string hostPath, byte[] certificate)
            => throw new NotSupportedException("WebRTC peer connections are not available on this server.");

        public Task SetAnswerAsync(WebRTCOffer offer)
            => throw new NotSupportedException("WebRTC peer connections are not available on this server.");

        public void OnIceCandidate(IceCandidateData ice)
        {
            // No peer connection takes candidates.
        }

        public void CloseSession(WebRTCOffer offer)
        {
            mDataChannel?.close();
            mDataChannel = null;
        }

        /// <summary>Sends the bytes on the session's data channel; without an open session they are dropped.</summary>
        public void SendRaw(byte[] data)
        {
            if (mDataChannel?.readyState == RTCDataChannelState.open)
            {
                mDataChannel.send(data);
            }
        }

        /// <summary>A local ICE candidate to pass to the configurator.</summary>
        public abstract void SendIceCandidate(IceCandidateData ice);

        /// <summary>A message the configurator sent on the data channel.</summary>
        public abstract void RTCDataChannelMessage(RTCDataChannel dc, DataChannelPayloadProtocols protocol, byte[] data);
    }
}
