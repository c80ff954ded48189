using System;

namespace BOSCommon.Services.WebRTC
{
    /// <summary>A node's offer, with the path of the node that made it.</summary>
    [Serializable]
    public class WebRTCOffer : WebRTCOfferBase
    {
        public string HostPath { get; set; }
    }
}
