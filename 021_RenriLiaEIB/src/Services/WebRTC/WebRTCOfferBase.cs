using System;

namespace BOSCommon.Services.WebRTC
{
    /// <summary>
    /// One side's session description of a WebRTC session between a node and the configurator
    /// (the remote programming tunnel), with the session it belongs to.
    /// </summary>
    [Serializable]
    public class WebRTCOfferBase
    {
        public string SessionId { get; set; }

        public string SDPOffer { get; set; }

        public string SDPAnswer { get; set; }
    }
}
