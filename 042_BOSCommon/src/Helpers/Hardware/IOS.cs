using System.Threading.Tasks;

namespace BOSCommon.Helpers.Hardware
{
    /// <summary>
    /// The operating system the server runs on: resource readings, power control and external
    /// commands. <see cref="OS"/> forwards to the current instance, which tests replace so that no
    /// command (reboot, time zone, network...) reaches the real system.
    /// </summary>
    public interface IOS
    {
        /// <summary>True on Linux (and other Unix systems), false on Windows.</summary>
        bool Linux { get; }

        /// <summary>Percent of CPU time used since the previous call.</summary>
        int GetCpuUsage();

        /// <summary>Percent of physical memory in use.</summary>
        int GetMemoryUsage();

        /// <summary>Percent of the server's disk in use.</summary>
        int GetStorageUsage();

        /// <summary>CPU temperature in °C, or -1 when the system has no sensor.</summary>
        double GetCpuTemperature();

        void RebootServer();

        void ShutdownServer();

        /// <summary>Runs a program, waits for it and returns its standard output (and error).</summary>
        string StartProcess(string fileName, string arguments, string workingDirectory);

        /// <summary>Runs a program, waits for it and returns its exit code.</summary>
        int StartProcessSync(string fileName, string arguments, string workingDirectory);

        /// <summary>Starts a program; the task ends with its exit code.</summary>
        Task<int> StartProcessAsync(string fileName, string arguments, string workingDirectory);
    }
}
