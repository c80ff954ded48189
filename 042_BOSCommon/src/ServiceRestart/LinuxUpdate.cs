using System;
using System.Linq;
using BOSCommon.Helpers.Hardware;

namespace BOSCommon.ServiceRestart
{
    /// <summary>
    /// Updates the Linux system's packages (apt) through <see cref="OS"/>. Progress goes to
    /// <see cref="Message"/> and <see cref="Progress"/>, which the server passes on to the Building
    /// node (LogSystemUpdateMessage, UpdateSystemUpdateProgress).
    /// </summary>
    public static class LinuxUpdate
    {
        public static event Action<string> Message;

        public static event Action<int> Progress;

        /// <summary>Refreshes the package lists and upgrades every package; does nothing off Linux.</summary>
        public static void Start()
        {
            if (!OS.Linux)
            {
                Report("System update is only available on Linux.", 100);
                return;
            }

            Report("Refreshing package lists...", 5);
            Run("apt-get update");
            Report("Upgrading packages...", 40);
            Run("apt-get -y -o Dpkg::Options::=--force-confold upgrade");
            Report("Removing packages no longer needed...", 90);
            Run("apt-get -y autoremove");
            Report("System update finished.", 100);
        }

        private static void Run(string command)
        {
            string output = OS.StartProcess("env", "DEBIAN_FRONTEND=noninteractive " + command, "");
            string last = (output ?? "").Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
            if (!string.IsNullOrEmpty(last))
            {
                Message?.Invoke(last);
            }
        }

        private static void Report(string message, int progress)
        {
            Message?.Invoke(message);
            Progress?.Invoke(progress);
        }
    }
}
