using System;

namespace BOSCommon.Dtos
{
    /// <summary>
    /// metadata.json of a configuration backup: the server, its licence, bOS version and hardware
    /// when the backup was made, and the user's comment.
    /// </summary>
    [Serializable]
    public class ConfigurationMetadataBackupDto
    {
        public string ServerName { get; set; }

        /// <summary>The licence's number; 0 when none was recorded.</summary>
        public long LicenseId { get; set; }

        public DateTime CreatedUtc { get; set; }

        /// <summary>"4.12.2"; null in backups made before 4.12.0.</summary>
        public string BosVersion { get; set; }

        public string ControllerSerial { get; set; }

        public string ControllerType { get; set; }

        /// <summary>-1 when unknown.</summary>
        public int HardwareVersion { get; set; } = -1;

        public bool IsLinux { get; set; }

        public string LinuxDistro { get; set; } = "";

        /// <summary>-1 when unknown.</summary>
        public int LinuxVersion { get; set; } = -1;

        public string Comment { get; set; }
    }
}
