using System;
using System.Threading.Tasks;

namespace BOSCommon.Helpers.Hardware
{
    /// <summary>
    /// Static access to the operating system. Every call goes to <see cref="Current"/>, a
    /// <see cref="SystemOS"/> unless a test or the server put another <see cref="IOS"/> there.
    /// </summary>
    public static class OS
    {
        public static IOS Current { get; set; } = new SystemOS();

        public static bool Linux => Current.Linux;

        public static int GetCpuUsage() => Current.GetCpuUsage();

        public static int GetMemoryUsage() => Current.GetMemoryUsage();

        public static int GetStorageUsage() => Current.GetStorageUsage();

        public static double GetCpuTemperature() => Current.GetCpuTemperature();

        public static string StartProcess(string fileName, string arguments, string workingDirectory)
        {
            return Current.StartProcess(fileName, arguments, workingDirectory);
        }

        /// <summary>The output of <see cref="StartProcess"/> split into non-empty lines.</summary>
        public static string[] StartProcessLines(string fileName, string arguments, string workingDirectory)
        {
            string output = Current.StartProcess(fileName, arguments, workingDirectory) ?? "";
            return output.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public static int StartProcessSync(string fileName, string arguments, string workingDirectory = "")
        {
            return Current.StartProcessSync(fileName, arguments, workingDirectory);
        }

        public static Task<int> StartProcessAsync(string fileName, string arguments, string workingDirectory)
        {
            return Current.StartProcessAsync(fileName, arguments, workingDirectory);
        }
    }
}
