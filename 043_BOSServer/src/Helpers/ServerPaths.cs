using System.IO;
using BOSCommon.Helpers.Instance;

namespace BOSServer.Helpers
{
    /// <summary>
    /// Files of the server's data folder (GlobalVariables.ApplicationDataPath: the folder named by
    /// BOS_DATA_DIR, else BOSServer under the common application data folder).
    /// </summary>
    public static class ServerPaths
    {
        /// <summary>
        /// Folder of the building: the configuration file, media and node data files.
        /// </summary>
        public static string BuildingFolder => Path.Combine(GlobalVariables.ApplicationDataPath, "Building");

        /// <summary>
        /// The stored configuration tree, named as BOSConfig's backup and restore code expects
        /// (BOSServer/Building/Configuration.db).
        /// </summary>
        public static string ConfigurationFile => Path.Combine(BuildingFolder, "Configuration.db");
    }
}
