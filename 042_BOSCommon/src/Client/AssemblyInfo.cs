using BOSCommon.Helpers.Instance;

namespace BOSCommon.Client
{
    /// <summary>The running program's product version, title and data folder.</summary>
    public class AssemblyInfo
    {
        /// <summary>The bOS version this program belongs to (compared with the server's version).</summary>
        public string GetInstalledVersion()
        {
            return GlobalVariables.GetBosBuildVersionString();
        }

        public string GetAssemblyTitle()
        {
            return GlobalVariables.AssemblyTitle;
        }

        public string GetApplicationDataPath()
        {
            return GlobalVariables.ApplicationDataPath;
        }
    }
}
