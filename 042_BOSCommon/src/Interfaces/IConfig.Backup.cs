namespace BOSCommon.Interfaces
{
    /// <summary>The backups the updates screen asks for before it updates or reverts the server.</summary>
    public partial interface IConfig
    {
        /// <summary>Backs the configuration up to a file on this computer (the server keeps one too) before the update to the version.</summary>
        BackupResult CreatePreUpdateBackup(string version);

        /// <summary>Has the server keep a backup of the configuration before the update to the version.</summary>
        BackupResult CreatePreUpdateBackupOnServer(string version);

        /// <summary>Backs the configuration up to a file on this computer before the server reverts to the version.</summary>
        BackupResult CreatePreRevertBackup(string version);
    }
}
