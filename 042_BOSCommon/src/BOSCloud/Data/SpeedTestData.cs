using System;

namespace BOSCloud.Data
{
    /// <summary>Result of a network speed test.</summary>
    [Serializable]
    public class SpeedTestData
    {
        public double DownloadSpeedMbps { get; set; }

        public double UploadSpeedMbps { get; set; }

        public double PingMs { get; set; }
    }
}
