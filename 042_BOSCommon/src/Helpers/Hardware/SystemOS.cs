/*
 * Gives the IOS readings and actions for the machine the process runs on, choosing the Linux or
 * Windows path on each call. Linux readings parse /proc/stat, /proc/meminfo and the first thermal
 * zone; Windows readings use a performance counter and GlobalMemoryStatusEx. Percentages are
 * rounded to whole numbers, and most missing or unusable readings give 0, or -1 for temperature.
 * CPU usage is a difference between successive calls, so the instance keeps the previous counters
 * under mCpuLock; nothing else holds state. Reboot and shutdown go through StartProcessSync,
 * which, like StartProcess, drains both redirected output streams before waiting for exit.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace BOSCommon.Helpers.Hardware
{
    /// <summary>
    /// The real operating system: readings from /proc and /sys on Linux (performance counters and
    /// GlobalMemoryStatusEx on Windows) and commands run as child processes.
    /// </summary>
    public class SystemOS : IOS
    {
        private readonly object mCpuLock = new object();
        /// <summary>
        /// Idle and total ticks from the previous GetCpuUsage call; both start at 0, so the first
        /// call measures from boot.
        /// </summary>
        private long mLastIdle;
        private long mLastTotal;
        /// <summary>
        /// Created on the first Windows call and kept: its first NextValue returns 0, and later
        /// calls give the usage since the previous one.
        /// </summary>
        private PerformanceCounter mCpuCounter;

        /// <summary>
        /// True for both the Unix and MacOSX platform ids.
        /// </summary>
        public bool Linux => Environment.OSVersion.Platform == PlatformID.Unix || Environment.OSVersion.Platform == PlatformID.MacOSX;

        public int GetCpuUsage()
        {
            if (!Linux)
            {
                mCpuCounter ??= new PerformanceCounter("Processor", "% Processor Time", "_Total");
                return (int)Math.Round(mCpuCounter.NextValue());
            }

            // First line of /proc/stat: "cpu user nice system idle iowait irq softirq steal ...".
            string line = File.ReadLines("/proc/stat").FirstOrDefault(l => l.StartsWith("cpu ", StringComparison.Ordinal));
            if (line == null)
            {
                return 0;
            }
            // Skip(1) drops the "cpu" label, leaving user, nice, system, idle, iowait and the rest
            // in order.
            long[] fields = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(f => long.Parse(f, CultureInfo.InvariantCulture)).ToArray();
            // Idle time is idle plus iowait, fields 3 and 4.
            long idle = fields[3] + (fields.Length > 4 ? fields[4] : 0);
            // Total sums at most the first eight fields, up to steal.
            long total = fields.Take(Math.Min(fields.Length, 8)).Sum();

            lock (mCpuLock)
            {
                long idleDelta = idle - mLastIdle;
                long totalDelta = total - mLastTotal;
                mLastIdle = idle;
                mLastTotal = total;
                // Two calls within the same tick would divide by zero, so 0 is returned instead.
                if (totalDelta <= 0)
                {
                    return 0;
                }
                // For example, totalDelta 400 and idleDelta 300 give 100 * (400 - 300) / 400 = 25.
                return (int)Math.Round(100.0 * (totalDelta - idleDelta) / totalDelta);
            }
        }

        public int GetMemoryUsage()
        {
            if (!Linux)
            {
                // The struct's Length must hold its own size before the call.
                var status = new MemoryStatusEx { Length = (uint)Marshal.SizeOf(typeof(MemoryStatusEx)) };
                return GlobalMemoryStatusEx(ref status) ? (int)status.MemoryLoad : 0;
            }

            long total = 0;
            // -1 marks MemAvailable as not seen, so its absence gives 0 instead of a figure.
            long available = -1;
            foreach (string line in File.ReadLines("/proc/meminfo"))
            {
                if (line.StartsWith("MemTotal:", StringComparison.Ordinal))
                {
                    total = ReadKiloBytes(line);
                }
                else if (line.StartsWith("MemAvailable:", StringComparison.Ordinal))
                {
                    available = ReadKiloBytes(line);
                }
            }
            if (total <= 0 || available < 0)
            {
                return 0;
            }
            // For example, MemTotal 1000000 kB and MemAvailable 250000 kB give 75.
            return (int)Math.Round(100.0 * (total - available) / total);
        }

        public int GetStorageUsage()
        {
            // Measures the drive that holds the application directory; on Linux the root is "/".
            string root = Path.GetPathRoot(AppDomain.CurrentDomain.BaseDirectory);
            var drive = new DriveInfo(root);
            if (!drive.IsReady || drive.TotalSize <= 0)
            {
                return 0;
            }
            return (int)Math.Round(100.0 * (drive.TotalSize - drive.TotalFreeSpace) / drive.TotalSize);
        }

        public double GetCpuTemperature()
        {
            // Millidegrees Celsius in the first thermal zone; Windows exposes no sensor this way.
            const string zone = "/sys/class/thermal/thermal_zone0/temp";
            if (!Linux || !File.Exists(zone))
            {
                return -1;
            }
            if (!double.TryParse(File.ReadAllText(zone).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double milli))
            {
                return -1;
            }
            // For example, 48312 becomes 48.3 degrees.
            return Math.Round(milli / 1000.0, 1);
        }

        public void RebootServer()
        {
            if (Linux)
            {
                // Waits for the command to return and ignores its exit code.
                StartProcessSync("systemctl", "reboot", "");
            }
            else
            {
                StartProcessSync("shutdown", "/r /t 0", "");
            }
        }

        public void ShutdownServer()
        {
            if (Linux)
            {
                StartProcessSync("systemctl", "poweroff", "");
            }
            else
            {
                StartProcessSync("shutdown", "/s /t 0", "");
            }
        }

        public string StartProcess(string fileName, string arguments, string workingDirectory)
        {
            // Runs fileName directly, without a shell, with both output streams redirected.
            using (Process process = Process.Start(CreateStartInfo(fileName, arguments, workingDirectory, true)))
            {
                // Stderr is read asynchronously while stdout is read to the end; reading one after
                // the other could block if the child fills the pipe that is not being read.
                Task<string> error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // Stdout followed by stderr, joined without a separator.
                return output + error.Result;
            }
        }

        public int StartProcessSync(string fileName, string arguments, string workingDirectory)
        {
            using (Process process = Process.Start(CreateStartInfo(fileName, arguments, workingDirectory, true)))
            {
                Task<string> error = process.StandardError.ReadToEndAsync();
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // Also waits for the stderr read, so the using block does not dispose the process
                // mid-read.
                error.Wait();
                return process.ExitCode;
            }
        }

        public Task<int> StartProcessAsync(string fileName, string arguments, string workingDirectory)
        {
            var completion = new TaskCompletionSource<int>();
            // Output is not redirected, so it goes to this process's console; EnableRaisingEvents
            // is needed for Exited to fire.
            var process = new Process { StartInfo = CreateStartInfo(fileName, arguments, workingDirectory, false), EnableRaisingEvents = true };
            process.Exited += (s, e) =>
            {
                // ExitCode is read before Dispose releases the process.
                completion.TrySetResult(process.ExitCode);
                process.Dispose();
            };
            // A failing Start throws here directly instead of through the returned task.
            process.Start();
            return completion.Task;
        }

        private static ProcessStartInfo CreateStartInfo(string fileName, string arguments, string workingDirectory, bool redirect)
        {
            // UseShellExecute false is required for redirection, and null arguments become empty.
            var info = new ProcessStartInfo(fileName, arguments ?? "")
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = redirect,
                RedirectStandardError = redirect,
            };
            if (!string.IsNullOrEmpty(workingDirectory))
            {
                info.WorkingDirectory = workingDirectory;
            }
            return info;
        }

        private static long ReadKiloBytes(string line)
        {
            string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // "MemTotal:  2048 kB" splits into MemTotal:, 2048 and kB, giving 2048; an unparsable
            // line gives 0.
            return parts.Length > 1 && long.TryParse(parts[1], out long value) ? value : 0;
        }

        /// <summary>
        /// Field order and sizes follow the Win32 MEMORYSTATUSEX layout, which sequential layout
        /// preserves for marshalling.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct MemoryStatusEx
        {
            public uint Length;
            public uint MemoryLoad;
            public ulong TotalPhys;
            public ulong AvailPhys;
            public ulong TotalPageFile;
            public ulong AvailPageFile;
            public ulong TotalVirtual;
            public ulong AvailVirtual;
            public ulong AvailExtendedVirtual;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GlobalMemoryStatusEx(ref MemoryStatusEx buffer);
    }
}
