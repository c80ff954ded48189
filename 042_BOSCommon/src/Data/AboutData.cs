/*
 * Carries facts about the running server for an About view, as a serializable object with settable
 * string properties. The host constructor fills them from the node's server. It falls back to the
 * machine name and to empty text when the server, its license or its hardware info are missing.
 * The empty constructor leaves every property null.
 */
using System;
using BOSCommon.Helpers.Instance;
using BOSCommon.Node.Common;

namespace BOSCommon.Data
{
    /// <summary>What the configurator's About box shows about the running server.</summary>
    [Serializable]
    public class AboutData
    {
        public AboutData()
        {
        }

        /// <summary>Reads the facts from the node's server.</summary>
        public AboutData(NodeHost host)
        {
            var server = host?.Server;
            Version = GlobalVariables.GetBosBuildVersionString();
            ServerName = server?.License?.ServerName ?? Environment.MachineName;
            License = server?.License?.ToString() ?? "";
            Hardware = server?.HardwareInfo?.ToString() ?? "";
            OperatingSystem = Environment.OSVersion.ToString();
            // Mono is told apart by the presence of its Mono.Runtime type; the version shown is
            // the runtime version either way.
            Runtime = (Type.GetType("Mono.Runtime") != null ? "Mono " : ".NET ") + Environment.Version;
        }

        public string Version { get; set; }

        public string ServerName { get; set; }

        public string License { get; set; }

        public string Hardware { get; set; }

        public string OperatingSystem { get; set; }

        public string Runtime { get; set; }
    }
}
