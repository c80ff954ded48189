/*
 * Shows a read-only summary of a configuration backup before it is restored and works out whether
 * the backup uses the legacy layout. InitAsync stores the owning panel, then ReadBackupAsync
 * classifies the file through CheckIfLegacyFormatAsync and, for zip backups only, has
 * ReadMetadataAsync append lines about the server, software version, controller and comment. The
 * collected lines are joined into the text box, and the legacy flag is exposed through
 * IsLegacyFormat once InitAsync has completed. The panel must be stored before metadata is read
 * because the creation date is formatted with its culture.
 */
using BOSCommon;
using BOSCommon.Dtos;
using BOSConfig.Editors.Common.Config.Helpers;
using BOSCommon.Extensions;
using BOSCommon.Helpers;
using NuGet.Versioning;
using System.Text.Json;

namespace BOSConfig.Forms {
    public partial class PreRestoreForm : Form {
        /// <summary>
        /// Set by InitAsync; ReadMetadataAsync dereferences it with ! and so relies on InitAsync
        /// having stored it first.
        /// </summary>
        private ConfigPanel? _configForm;
        private bool _isLegacyFormat;
        private const string MetadataFileName = "metadata.json";
        /// <summary>
        /// Both paths are compared to ZipArchiveEntry.FullName exactly, so case and forward slashes
        /// must match the archive's entries.
        /// </summary>
        private const string LegacyConfigPath = @"Building/Configuration.bin";
        private const string ModernConfigPath = @"BOSServer/Building/Configuration.db";

        /// <summary>
        /// Meaningful only after InitAsync has finished; before that it reads false.
        /// </summary>
        public bool IsLegacyFormat => _isLegacyFormat;

        public PreRestoreForm() {
            InitializeComponent();
            AppDataStorage.ApplyFormBounds(this);
            KeyPreview = true;
        }

        public async Task InitAsync(string filePath, ConfigPanel configForm) {
            _configForm = configForm ?? throw new ArgumentNullException(nameof(configForm));
            // ConfigureAwait(true) keeps the continuation on the UI thread, so the text box can be
            // written afterwards.
            var (isLegacy, info) = await ReadBackupAsync(filePath).ConfigureAwait(true);
            _isLegacyFormat = isLegacy.Value;
            // Section headers start with a newline, so each one shows as a blank line followed by
            // its title.
            textBoxInformation.Text = string.Join(Environment.NewLine, info);
        }

        /// <summary>
        /// Returns the classification together with the display lines; any exception while
        /// classifying or reading metadata yields false and a single failure line instead.
        /// </summary>
        private async Task<(bool? isLegacy, IReadOnlyList<string> info)> ReadBackupAsync(string backupPath) {
            var info = new List<string>();
            try {
                var isLegacy = await CheckIfLegacyFormatAsync(backupPath);

                if (isLegacy == null) DialogResult = DialogResult.Retry;
                if (isLegacy.Value) DialogResult = DialogResult.OK;

                // Legacy and Json files have no archive to look inside, so only zip backups get
                // metadata lines.
                if (ConfigurationFileExtensions.GetKind(backupPath) != ConfigurationFileKind.Zip) {
                    info.Add("Metadata not available.");
                    return (isLegacy, info);
                }

                // The file is opened again here because CheckIfLegacyFormatAsync disposes its own
                // archive before returning.
                using var zipStream = File.OpenRead(backupPath);
                using var archive = new System.IO.Compression.ZipArchive(zipStream, System.IO.Compression.ZipArchiveMode.Read);
                await ReadMetadataAsync<ConfigurationMetadataBackupDto>(archive, info).ConfigureAwait(false);

                return (isLegacy, info);
            } catch (Exception) {
                return (false, ["Failed to read backup information."]);
            }
        }

        /// <summary>
        /// Decides by the kind reported for the path: Legacy gives true, Json gives false, Zip is
        /// decided by scanning entries, and any other kind gives null.
        /// </summary>
        private async Task<bool?> CheckIfLegacyFormatAsync(string backupPath) {
            switch (ConfigurationFileExtensions.GetKind(backupPath)) {
                case ConfigurationFileKind.Legacy:
                    return true;
                case ConfigurationFileKind.Json:
                    return false;
                case ConfigurationFileKind.Zip:
                    using (var zipStream = File.OpenRead(backupPath)) {
                        using var archive = new System.IO.Compression.ZipArchive(zipStream, System.IO.Compression.ZipArchiveMode.Read);
                        bool hasLegacy = false, hasModern = false;

                        // The scan stops at the first entry matching either path, so the answer
                        // depends on which configuration file comes first in the archive's entry
                        // order.
                        foreach (var entry in archive.Entries) {
                            if (entry.FullName == LegacyConfigPath) hasLegacy = true;
                            else if (entry.FullName == ModernConfigPath) hasModern = true;

                            if (hasLegacy || hasModern) {
                                break;
                            }
                        }

                        if (!hasLegacy && !hasModern) {
                            // Invalid backup
                            return null;
                        }

                        // Example: an archive holding Building/Configuration.bin gives true; one
                        // holding BOSServer/Building/Configuration.db gives false.
                        return hasLegacy && !hasModern;
                    }
                default:
                    return null;
            }
        }

        private async Task ReadMetadataAsync<TMetadata>(System.IO.Compression.ZipArchive archive, List<string> info) where TMetadata : ConfigurationMetadataBackupDto {
            // Matches the entry's file name in any folder, ignoring case; two such entries make
            // SingleOrDefault throw, which the caller's catch reports as a failure.
            var metadataEntry = archive.Entries.SingleOrDefault(e => e.Name.Equals(MetadataFileName, StringComparison.OrdinalIgnoreCase));

            if (metadataEntry == null) {
                info.Add("Metadata not available.");
                return;
            }

            using var stream = metadataEntry.Open();
            // A JSON null literal deserializes to null and is reported as an invalid format,
            // whereas malformed JSON throws instead.
            if (await JsonSerializer.DeserializeAsync<TMetadata>(stream).ConfigureAwait(false) is not { } meta) {
                info.Add("Invalid metadata format.");
                return;
            }

            // --- Config Info ---
            info.Add("Server Name: " + meta.ServerName);
            // A license ID of 0 is shown as unavailable rather than as the number.
            var licenseId = meta.LicenseId == 0 ? "Information not available" : $"{meta.LicenseId}";
            info.Add("License ID: " + licenseId);
            info.Add("Created: " + meta.CreatedUtc.ToString(_configForm!.UserCulture));

            // --- Software Versioning ---
            info.Add(Environment.NewLine + "Software Information");
            // If parsing fails, bosVersion stays null and the line reads "earlier than 4.12.0".
            SemanticVersion.TryParse(meta.BosVersion, out var bosVersion); // Not important if fails to parse
            info.Add("bOS Version: " + (bosVersion?.ToString() ?? "earlier than 4.12.0"));

            // --- Controller Info ---
            info.Add(Environment.NewLine + "Server Information");
            if (!string.IsNullOrEmpty(meta.ControllerSerial))
                info.Add("Serial Number: " + meta.ControllerSerial);
            info.Add("Type: " + meta.ControllerType);
            // A hardware version of -1 means unknown, so the line is left out.
            if (meta.HardwareVersion != -1) info.Add($"Version: {meta.HardwareVersion}");
            var isLinux = meta.IsLinux ? "Linux" : "Windows";
            info.Add("Operating System: " + isLinux);
            if (meta.IsLinux) {
                // An empty distribution name and a version of -1 are both left out.
                if (meta.LinuxDistro != "") info.Add("Linux Distibution: " + meta.LinuxDistro);
                if (meta.LinuxVersion != -1) info.Add($"Linux Version: {meta.LinuxVersion}");
            }

            // --- Comments ---
            if (!string.IsNullOrWhiteSpace(meta.Comment)) {
                info.Add(Environment.NewLine + "Comment");
                info.Add(NormalizeMultiline(meta.Comment));
            }
        }

        /// <summary>
        /// CRLF is folded first so it is not doubled, then lone CR, then every LF becomes
        /// Environment.NewLine; "a\r\nb\rc" shows as three lines.
        /// </summary>
        private static string NormalizeMultiline(string text) => text.Replace("\r\n", "\n").Replace('\r', '\n').Replace("\n", Environment.NewLine);

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
