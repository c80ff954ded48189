/*
 * WebRTC session settings for KNX remote programming. Outgoing ICE candidates and incoming
 * data-channel messages are forwarded to delegates assigned at runtime. These delegates are left
 * out of JSON, and while they are unset, both overrides do nothing.
 */
using BOSCommon.Object.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Services.WebRTC;
using System;
using System.Text.Json.Serialization;
using SIPSorcery.Net;

namespace RenriLia.EIB.Settings
{
    [Serializable]
    [Editor("Devices.EIB.KNXRemoteProgrammingEditor")]
    public class RemoteProgramming : WebRTCNodeSessionBase
    {
        [JsonIgnore]
        public Action<IceCandidateData> OnSendIceCandidate { get; set; }

        [JsonIgnore]
        public Action<RTCDataChannel, DataChannelPayloadProtocols, byte[]> OnRTCDataChannelMessage { get; set; }

        /// <summary>
        /// Gives the fixed text shown for this settings entry.
        /// </summary>
        public override string ToString()
        {
            return "KNX Remote Programming -->";
        }

        public override void SendIceCandidate(IceCandidateData ice)
        {
            OnSendIceCandidate?.Invoke(ice);
        }

        public override void RTCDataChannelMessage(RTCDataChannel dc, DataChannelPayloadProtocols protocol, byte[] data)
        {
            OnRTCDataChannelMessage?.Invoke(dc, protocol, data);
        }
    }
}
