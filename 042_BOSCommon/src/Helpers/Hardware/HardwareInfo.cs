/*
 * Works out which controller model and Linux distribution the server runs on. The parameterless
 * constructor gathers the device-tree model, the os-release text and the BOS_HARDWARE and
 * BOS_HARDWARE_VERSION environment values. It reads files through ReadText, so a missing or
 * unreadable file becomes null, and hands everything to the main constructor. That constructor
 * derives all values in one pass into read-only properties, so an instance never changes
 * afterwards and tests can pass their own texts.
 */
using System;
using System.IO;
using System.Linq;

namespace BOSCommon.Helpers.Hardware
{
    /// <summary>
    /// What the server runs on: the controller model (read from the device tree, or the
    /// BOS_HARDWARE setting), its version and the Linux distribution.
    /// </summary>
    public class HardwareInfo
    {
        public enum HardwareTypeEnum
        {
            Win,
            Linux,
            RenriLia,
            Colibri,
            Jigsaw,
            JigsawMini,
            DatalogJigsaw,
            Bosgate_422,
            Bosgate_485,
            BaOSServer,
            UVR1611,
        }

        public enum LinuxDistroEnum
        {
            Unknown,
            Debian,
            Ubuntu,
            Raspbian,
            RenriLiaOS,
        }

        /// <summary>Reads the hardware of the running system.</summary>
        public HardwareInfo()
            : this(OS.Linux, ReadText("/proc/device-tree/model"), ReadText("/etc/os-release"), Environment.GetEnvironmentVariable("BOS_HARDWARE"), Environment.GetEnvironmentVariable("BOS_HARDWARE_VERSION"))
        {
        }

        /// <summary>
        /// Works the hardware out from the given texts: the device-tree model names the controller
        /// ("... Jigsaw Mini v2"), os-release the distribution; a set hardware name wins over both.
        /// </summary>
        public HardwareInfo(bool linux, string model, string osRelease, string hardwareSetting, string versionSetting)
        {
            // Defaults when no name matches: plain Linux or Win by platform, and version 1.
            HardwareType = linux ? HardwareTypeEnum.Linux : HardwareTypeEnum.Win;
            HardwareVersion = 1;

            // A non-blank BOS_HARDWARE setting replaces the device-tree model entirely.
            string name = !string.IsNullOrWhiteSpace(hardwareSetting) ? hardwareSetting : model;
            if (!string.IsNullOrWhiteSpace(name))
            {
                // The longest enum name found in the text wins, so "JigsawMini" beats "Jigsaw".
                string compact = name.Replace(" ", "").Replace("-", "_");
                // Matching is a case-insensitive substring test on the compacted text, where
                // spaces are removed and hyphens become underscores, so "Bosgate-422" finds
                // Bosgate_422; with no enum name inside, the platform default stays.
                var match = Enum.GetNames(typeof(HardwareTypeEnum))
                    .Where(n => compact.IndexOf(n, StringComparison.OrdinalIgnoreCase) >= 0)
                    .OrderByDescending(n => n.Length)
                    .FirstOrDefault();
                if (match != null)
                {
                    HardwareType = (HardwareTypeEnum)Enum.Parse(typeof(HardwareTypeEnum), match);
                }

                // The version is the run of digits right after the last 'v': "...JigsawMiniv2"
                // gives 2, while "BaOSServer" ends its last 'v' with "er", parses nothing and
                // keeps 1.
                int v = compact.LastIndexOf("v", StringComparison.OrdinalIgnoreCase);
                if (v >= 0 && int.TryParse(new string(compact.Skip(v + 1).TakeWhile(char.IsDigit).ToArray()), out int modelVersion))
                {
                    HardwareVersion = modelVersion;
                }
            }
            // An integer BOS_HARDWARE_VERSION overrides any version taken from the name.
            if (int.TryParse(versionSetting, out int version))
            {
                HardwareVersion = version;
            }

            LinuxDistro = LinuxDistroEnum.Unknown;
            // Off Linux, or without os-release text, LinuxDistro stays Unknown and LinuxVersion
            // stays 0.
            if (linux && !string.IsNullOrEmpty(osRelease))
            {
                // The ID value is compared with each enum name ignoring case, so "ubuntu" gives
                // Ubuntu; an ID matching none leaves Unknown.
                string id = ReadOsReleaseValue(osRelease, "ID");
                foreach (LinuxDistroEnum distro in Enum.GetValues(typeof(LinuxDistroEnum)))
                {
                    if (string.Equals(id, distro.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        LinuxDistro = distro;
                    }
                }
                string versionId = ReadOsReleaseValue(osRelease, "VERSION_ID") ?? "";
                // Only the leading digits count: VERSION_ID "22.04" gives 22, and an empty or
                // non-numeric value leaves 0.
                int.TryParse(new string(versionId.TakeWhile(char.IsDigit).ToArray()), out int linuxVersion);
                LinuxVersion = linuxVersion;
            }
        }

        public HardwareTypeEnum HardwareType { get; }

        public int HardwareVersion { get; }

        public LinuxDistroEnum LinuxDistro { get; }

        /// <summary>Major version of the Linux distribution, 0 when not Linux.</summary>
        public int LinuxVersion { get; }

        private static string ReadOsReleaseValue(string osRelease, string key)
        {
            foreach (string line in osRelease.Split('\n'))
            {
                if (line.StartsWith(key + "=", StringComparison.Ordinal))
                {
                    // Returns the rest of the first line starting with KEY=, trimmed of whitespace
                    // and double quotes, so ID="debian" gives debian; lines must start with the
                    // key, so VERSION_ID= never answers ID.
                    return line.Substring(key.Length + 1).Trim().Trim('"');
                }
            }
            return null;
        }

        private static string ReadText(string path)
        {
            try
            {
                // Trailing NUL characters and newlines are removed, so the model text ends at its
                // last visible character.
                return File.Exists(path) ? File.ReadAllText(path).TrimEnd('\0', '\n') : null;
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }

        public override string ToString()
        {
            // For example "Jigsaw v2".
            return HardwareType + " v" + HardwareVersion;
        }
    }
}
