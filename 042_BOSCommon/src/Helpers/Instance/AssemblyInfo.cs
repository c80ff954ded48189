using System;

namespace BOSCommon.Helpers.Instance
{
    /// <summary>The running program's product version, title and data folder, as the connection code asks for them.</summary>
    public static class AssemblyInfo
    {
        /// <summary>The bOS version this program belongs to (compared with the server's version).</summary>
        public static string GetInstalledVersion()
        {
            return GlobalVariables.GetBosBuildVersionString();
        }

        public static string GetAssemblyTitle()
        {
            return GlobalVariables.AssemblyTitle;
        }

        public static string GetApplicationDataPath()
        {
            return GlobalVariables.ApplicationDataPath;
        }
    }
}
