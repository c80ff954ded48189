using System;

namespace BOSCommon.Services.WebRTC
{
    /// <summary>An ICE candidate passed between the peers of a session.</summary>
    [Serializable]
    public class IceCandidateData
    {
        public string SessionId { get; set; }

        public string Candidate { get; set; }

        public string SdpMid { get; set; }

        public ushort SdpMLineIndex { get; set; }
    }
}
