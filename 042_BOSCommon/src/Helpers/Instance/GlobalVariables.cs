using System;
using System.IO;
using System.Reflection;

namespace BOSCommon.Helpers.Instance
{
    /// <summary>
    /// Values every bOS program shares: the data folder, the product's title, version and website.
    /// This file is also compiled into 037_BOSServiceMonitor (net10.0), so it uses the base library only.
    /// </summary>
    public static class GlobalVariables
    {
        /// <summary>
        /// Environment variable that names the data folder (tests and side-by-side installs use it).
        /// </summary>
        private const string DataDirectoryVariable = "BOS_DATA_DIR";

        /// <summary>
        /// Name of the data folder under the common application data folder.
        /// </summary>
        private const string DataFolderName = "BOSServer";

        /// <summary>
        /// The website shown in the about boxes.
        /// </summary>
        public const string WebsiteName = "www.renrilia.example";

        /// <summary>
        /// Address the website link opens.
        /// </summary>
        public const string WebsiteUrl = "https://www.renrilia.example/";

        /// <summary>
        /// The folder the server keeps its configuration, settings and logs in: the folder named by
        /// BOS_DATA_DIR, else "BOSServer" in the common application data folder.
        /// </summary>
        public static string ApplicationDataPath
        {
            get
            {
                var configured = Environment.GetEnvironmentVariable(DataDirectoryVariable);
                if (!string.IsNullOrWhiteSpace(configured))
                {
                    return Path.GetFullPath(configured);
                }

                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), DataFolderName);
            }
        }

        /// <summary>
        /// Title of the running program (its AssemblyTitle), e.g. for window captions.
        /// </summary>
        public static string AssemblyTitle
        {
            get
            {
                Assembly assembly = Assembly.GetEntryAssembly() ?? typeof(GlobalVariables).Assembly;
                var title = assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title;
                return string.IsNullOrEmpty(title) ? assembly.GetName().Name ?? string.Empty : title;
            }
        }

        /// <summary>
        /// The bOS version as four numbers (the assembly version); stored to notice upgrades.
        /// </summary>
        public static Version GetVersionOld()
        {
            return typeof(GlobalVariables).Assembly.GetName().Version ?? new Version(0, 0, 0, 0);
        }

        /// <summary>
        /// The bOS version as shown to users: major.minor.build of the assembly version.
        /// </summary>
        public static string GetBosBuildVersionString()
        {
            Version version = GetVersionOld();
            return version.Build >= 0 ? version.ToString(3) : version.ToString(2);
        }
    }
}
