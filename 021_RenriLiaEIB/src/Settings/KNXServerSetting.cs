/*
 * A serializable WebRTC session for KNX remote programming, edited through KNXServerSettingEditor.
 * It passes outgoing ICE candidates and incoming data channel messages on to the KNX object given
 * at construction; when that object is null, both are silently dropped.
 */
using BOSCommon.Object.Attributes;
using BOSCommon.Services.WebRTC;
using SIPSorcery.Net;
using System;

namespace RenriLia.EIB.Settings
{
    [Serializable]
    [Editor("RenriLia.EIB.Config.KNXServerSettingEditor, RenriLia.EIB")]
    public class KNXServerSetting : WebRTCNodeSessionBase        
    {
        KNX mKNX = null;
        public KNXServerSetting(KNX knx) 
        {
            mKNX = knx;
        }

        public override string ToString()
        {
            return "KNX Remote Programming -->";
        }


        public override void SendIceCandidate(IceCandidateData ice)
        {
            mKNX?.OnKNXServerSettingIceCandidate(ice);
        }

        public override void OnRTCDataChannelMessage(RTCDataChannel dc, DataChannelPayloadProtocols protocol, byte[] data)
        {
            mKNX?.OnRTCDataChannelMessage(dc, protocol, data);
        }
    }
}
