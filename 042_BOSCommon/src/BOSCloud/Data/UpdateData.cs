using System;

namespace BOSCloud.Data
{
    /// <summary>The newest version of one update channel, as the vendor cloud answers it.</summary>
    [Serializable]
    public class UpdateData
    {
        /// <summary>True when <see cref="Version"/> is newer than the running server.</summary>
        public bool Update { get; set; }

        public string Version { get; set; }

        /// <summary>Channel: "Release", "Beta", "Alpha"...</summary>
        public string Type { get; set; }

        public string DownloadUrl { get; set; }

        /// <summary>HTML release notes.</summary>
        public string ReleaseNotes { get; set; }
    }
}
