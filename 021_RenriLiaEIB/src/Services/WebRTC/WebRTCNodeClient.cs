using System;
using System.Threading.Tasks;
using SIPSorcery.Net;

namespace BOSCommon.Services.WebRTC
{
    /// <summary>
    /// The configurator's side of a node's WebRTC session (the remote programming tunnel). SIPSorcery,
    /// which would make the peer connection, is not served: <see cref="InitAsync"/> reports that no
    /// tunnel can be made, and nothing is sent.
    /// </summary>
    public class WebRTCNodeClient
    {
        public WebRTCNodeClient(WebRTCOffer offer, byte[] certificate)
        {
            Offer = offer;
        }

        public WebRTCOffer Offer { get; }

        public event Action<WebRTCNodeClient> OnConnected;

        public event Action<WebRTCNodeClient> OnDisconnected;

        public event Action<WebRTCNodeClient, string> OnError;

        public event Action<IceCandidateData> OnSendIceCandidate;

        public event Action<WebRTCOfferBase> OnSetSDPAnswer;

        public event Action<RTCDataChannel, DataChannelPayloadProtocols, byte[]> OnRequestChannelMessage;

        public Task InitAsync()
        {
            OnError?.Invoke(this, "WebRTC peer connections are not available in this configurator.");
            return Task.CompletedTask;
        }

        public void OnIceCandidate(IceCandidateData ice)
        {
        }

        public void SendRaw(byte[] data)
        {
        }

        public void Disconnect()
        {
            OnDisconnected?.Invoke(this);
        }
    }
}
