/*
 * Maps a path's extension to a ConfigurationFileKind, ignoring case: "backup.ZIP" gives Zip and
 * "old.bin" gives Legacy. A path with no extension or any other extension gives Unknown.
 */
using System;
using System.IO;

namespace BOSCommon.Extensions
{
    /// <summary>The file extensions of configurations and backups.</summary>
    public static class ConfigurationFileExtensions
    {
        public const string Legacy = ".bin";
        public const string Json = ".json";
        public const string Zip = ".zip";

        public static ConfigurationFileKind GetKind(string path)
        {
            // A null path becomes an empty string, so the comparisons below fall through to
            // Unknown.
            string extension = Path.GetExtension(path ?? "");
            if (string.Equals(extension, Legacy, StringComparison.OrdinalIgnoreCase))
            {
                return ConfigurationFileKind.Legacy;
            }

            if (string.Equals(extension, Json, StringComparison.OrdinalIgnoreCase))
            {
                return ConfigurationFileKind.Json;
            }

            return string.Equals(extension, Zip, StringComparison.OrdinalIgnoreCase) ? ConfigurationFileKind.Zip : ConfigurationFileKind.Unknown;
        }
    }
}
