using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Dtos;
using BOSCommon.Helpers.Instance;
using BOSCommon.Helpers.Serialization;
using BOSCommon.Node.Common;
using BOSServer.Helpers;
using DorroFen;
using HardwareOS = BOSCommon.Helpers.Hardware.OS;

namespace BOSServer
{
    /// <summary>
    /// Configuration backups and restores: a backup is a zip of the data folder's Building folder
    /// (as BOSServer/Building/...) with metadata.json, kept in the data folder's Backups folder as
    /// Building's KeepBackupsOnServer and BackupsToKeep say (a PreUpdate backup is always kept: it is
    /// the configuration a revert goes back to). A restore stops the tree, sets the Building folder
    /// aside, unpacks the backup and starts it; with rollback a tree that does not start is replaced by
    /// the one set aside. One backup or restore runs at a time.
    /// </summary>
    public partial class Server
    {
        /// <summary>The configuration inside a backup zip.</summary>
        public const string BackupConfigurationEntry = "BOSServer/Building/Configuration.db";

        private const string BackupFolderEntry = "BOSServer/Building/";
        private const string PreUpdateKind = "PreUpdate";
        private int mBackupRunning;

        public static string BackupsFolder => Path.Combine(GlobalVariables.ApplicationDataPath, "Backups");

        /// <summary>Takes the one backup/restore slot; false while another runs.</summary>
        public bool TryBeginBackup()
        {
            return Interlocked.Exchange(ref mBackupRunning, 1) == 0;
        }

        public void EndBackup()
        {
            Interlocked.Exchange(ref mBackupRunning, 0);
        }

        /// <summary>
        /// Saves the tree and writes a backup of the kind (Backup, PreRestore, PreUpdate, PreRevert) to
        /// the Backups folder; returns its file. The nodes' log databases are let go meanwhile.
        /// </summary>
        public string CreateBackup(string kind, string comment)
        {
            Directory.CreateDirectory(BackupsFolder);
            string version = GlobalVariables.GetBosBuildVersionString();
            string file = Path.Combine(BackupsFolder, $"{kind}_{version}_{DateTime.Now:yyyyMMdd-HHmmss-fff}.zip");
            Building building = Root.NodeObject as Building;
            building?.StopLogging();
            building?.DisconnectDatabases();
            try
            {
                Save();
                using (ZipArchive zip = ZipFile.Open(file, ZipArchiveMode.Create))
                {
                    string folder = ServerPaths.BuildingFolder;
                    foreach (string path in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Where(p => !p.EndsWith(".tmp")))
                    {
                        zip.CreateEntryFromFile(path, BackupFolderEntry + path.Substring(folder.Length + 1).Replace('\\', '/'));
                    }

                    using (Stream metadata = zip.CreateEntry("metadata.json").Open())
                    {
                        System.Text.Json.JsonSerializer.Serialize(metadata, GetBackupMetadata(comment));
                    }
                }
            }
            finally
            {
                building?.StartLogging();
            }

            DeleteOldBackups(building, file);
            return file;
        }

        /// <summary>True when the server keeps a backup of the kind; else it is deleted once downloaded.</summary>
        public bool KeepsBackup(string kind)
        {
            return kind == PreUpdateKind || (Root.NodeObject as Building)?.KeepBackupsOnServer != false;
        }

        private ConfigurationMetadataBackupDto GetBackupMetadata(string comment)
        {
            return new ConfigurationMetadataBackupDto
            {
                ServerName = Root.Name,
                LicenseId = long.TryParse(mLicense.AccessID, out long id) ? id : 0,
                CreatedUtc = DateTime.UtcNow,
                BosVersion = GlobalVariables.GetBosBuildVersionString(),
                ControllerSerial = "",
                ControllerType = mHardwareInfo.HardwareType.ToString(),
                HardwareVersion = mHardwareInfo.HardwareVersion,
                IsLinux = HardwareOS.Linux,
                LinuxDistro = HardwareOS.Linux ? mHardwareInfo.LinuxDistro.ToString() : "",
                LinuxVersion = HardwareOS.Linux ? mHardwareInfo.LinuxVersion : -1,
                Comment = comment,
            };
        }

        /// <summary>Keeps BackupsToKeep backups counting the new one (only the new one, deleted once downloaded, when KeepBackupsOnServer is off); PreUpdate ones stay.</summary>
        private static void DeleteOldBackups(Building building, string newFile)
        {
            int keep = building == null ? int.MaxValue : building.KeepBackupsOnServer ? building.BackupsToKeep : 0;
            foreach (FileInfo old in new DirectoryInfo(BackupsFolder).GetFiles("*.zip").Where(f => f.FullName != newFile && !f.Name.StartsWith(PreUpdateKind + "_"))
                .OrderByDescending(f => f.Name.Substring(f.Name.LastIndexOf('_'))).Skip(Math.Max(keep - 1, 0)))
            {
                old.Delete();
            }
        }

        /// <summary>
        /// Restores the backup zip (or a configuration .json) in the file: the running tree is stopped
        /// and saved, the Building folder is set aside (Building.before-restore) and the backup unpacked
        /// (a .json replaces only the configuration file; the one before is kept aside) and started. Every session ends (the users may have changed). A file that is no backup of
        /// this format throws InvalidDataException before anything is changed.
        /// </summary>
        public async Task RestoreAsync(string file, bool rollback)
        {
            bool zip = IsZip(file);
            if (zip)
            {
                using (ZipArchive archive = ZipFile.OpenRead(file))
                {
                    if (archive.GetEntry(BackupConfigurationEntry) == null)
                    {
                        throw new InvalidDataException(archive.Entries.Any(e => e.FullName == "Building/Configuration.bin")
                            ? "Backups of the old .bin format can't be restored on this server." : "The file is no configuration backup.");
                    }
                }
            }
            else if (!IsConfiguration(file))
            {
                throw new InvalidDataException("The file is no configuration backup.");
            }

            string folder = ServerPaths.BuildingFolder;
            string aside = folder + ".before-restore";
            ConfigurationLoading = true;
            mSessions.Clear();
            await Root.StopTreeAsync().ConfigureAwait(false);
            Started = false;
            Save();
            if (Directory.Exists(aside))
            {
                Directory.Delete(aside, true);
            }

            string asideConfiguration = Path.Combine(aside, Path.GetFileName(ServerPaths.ConfigurationFile));
            try
            {
                if (zip)
                {
                    Directory.Move(folder, aside);
                    Directory.CreateDirectory(folder);
                    Unpack(file, folder);
                }
                else
                {
                    Directory.CreateDirectory(aside);
                    File.Copy(ServerPaths.ConfigurationFile, asideConfiguration);
                    File.Copy(file, ServerPaths.ConfigurationFile, true);
                }

                await LoadAndStartTreeAsync().ConfigureAwait(false);
            }
            catch (Exception ex) when (rollback)
            {
                Exception(ex, "Restored configuration did not start; the one before is put back.");
                await (Root?.StopTreeAsync() ?? Task.CompletedTask).ConfigureAwait(false);
                // Put back only what was set aside (it is not when setting it aside failed).
                if (zip && Directory.Exists(aside))
                {
                    Directory.Delete(folder, true);
                    Directory.Move(aside, folder);
                }
                else if (!zip && File.Exists(asideConfiguration))
                {
                    File.Copy(asideConfiguration, ServerPaths.ConfigurationFile, true);
                }

                await LoadAndStartTreeAsync().ConfigureAwait(false);
                throw;
            }
        }

        /// <summary>Unpacks the backup's BOSServer/Building entries into the folder (none may point outside it).</summary>
        private static void Unpack(string file, string folder)
        {
            string root = Path.GetFullPath(folder) + Path.DirectorySeparatorChar;
            using (ZipArchive archive = ZipFile.OpenRead(file))
            {
                foreach (ZipArchiveEntry entry in archive.Entries.Where(e => e.FullName.StartsWith(BackupFolderEntry) && e.Name.Length > 0))
                {
                    string target = Path.GetFullPath(Path.Combine(folder, entry.FullName.Substring(BackupFolderEntry.Length)));
                    if (!target.StartsWith(root))
                    {
                        throw new InvalidDataException("The backup names a file outside the Building folder: " + entry.FullName);
                    }

                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    entry.ExtractToFile(target, true);
                }
            }
        }

        /// <summary>True when the file holds a building's configuration tree.</summary>
        private static bool IsConfiguration(string file)
        {
            try
            {
                using (FileStream stream = File.OpenRead(file))
                {
                    return BosSerializer.DeserializeStream<NodeHost>(stream)?.NodeObject is Building;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool IsZip(string file)
        {
            byte[] head = new byte[4];
            using (FileStream stream = File.OpenRead(file))
            {
                return stream.Read(head, 0, 4) == 4 && head[0] == 'P' && head[1] == 'K' && head[2] == 3 && head[3] == 4;
            }
        }

        /// <summary>
        /// The version the server can go back to: an older version whose installer the Updates folder
        /// keeps (it was installed as an update) and whose configuration a PreUpdate backup holds; null when none.
        /// </summary>
        public string GetRevertVersion()
        {
            string updates = Path.Combine(GetAppDataDir(), "Updates");
            string current = GlobalVariables.GetBosBuildVersionString();
            var comparer = new BOSCommon.Client.VersionComparer();
            return !Directory.Exists(updates) ? null : Directory.GetDirectories(updates).Select(Path.GetFileName)
                .Where(v => comparer.VersionNewer(current, v) && Directory.GetFiles(Path.Combine(updates, v)).Length > 0 && GetPreUpdateBackup(v) != null)
                .OrderByDescending(v => Version.TryParse(v, out Version parsed) ? parsed : new Version()).FirstOrDefault();
        }

        /// <summary>Puts back the configuration saved before the update from the version, then installs that version again.</summary>
        public async Task RevertAsync(string version)
        {
            if (version == null || version != GetRevertVersion())
            {
                throw new InvalidOperationException("The server can't be reverted to " + version + ".");
            }

            string installer = Directory.GetFiles(Path.Combine(GetAppDataDir(), "Updates", version)).First();
            await RestoreAsync(GetPreUpdateBackup(version), true).ConfigureAwait(false);
            await StartInstallerAsync(installer).ConfigureAwait(false);
        }

        private static string GetPreUpdateBackup(string version)
        {
            return Directory.Exists(BackupsFolder) ? Directory.GetFiles(BackupsFolder, PreUpdateKind + "_" + version + "_*.zip").OrderByDescending(f => f).FirstOrDefault() : null;
        }
    }
}
