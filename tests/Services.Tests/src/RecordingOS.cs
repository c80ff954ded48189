/*
 * Implements IOS without running anything: each process call is recorded in Commands as the file
 * name, a space and the arguments, and the readings return fixed numbers. StartProcess answers
 * with the value of the first Outputs key the command starts with, or an empty string when no key
 * matches.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BOSCommon.Helpers.Hardware;

namespace Services.Tests
{
    /// <summary>An OS that runs nothing: it records each command and answers with set output.</summary>
    public class RecordingOS : IOS
    {
        public List<string> Commands { get; } = new List<string>();

        public Dictionary<string, string> Outputs { get; } = new Dictionary<string, string>();

        public bool Linux { get; set; } = true;

        public int GetCpuUsage() => 10;

        public int GetMemoryUsage() => 20;

        public int GetStorageUsage() => 30;

        /// <summary>
        /// Returns -1, the value SystemOSTests also accepts in place of a real temperature.
        /// </summary>
        public double GetCpuTemperature() => -1;

        public void RebootServer() => Commands.Add("reboot");

        public void ShutdownServer() => Commands.Add("shutdown");

        public string StartProcess(string fileName, string arguments, string workingDirectory)
        {
            string command = fileName + " " + arguments;
            Commands.Add(command);
            // Keys match by prefix, so a key needs only the start of a command. When several keys
            // match, the first one in enumeration order wins.
            foreach (var output in Outputs)
            {
                if (command.StartsWith(output.Key))
                {
                    return output.Value;
                }
            }
            return "";
        }

        public int StartProcessSync(string fileName, string arguments, string workingDirectory)
        {
            Commands.Add(fileName + " " + arguments);
            return 0;
        }

        public Task<int> StartProcessAsync(string fileName, string arguments, string workingDirectory)
        {
            Commands.Add(fileName + " " + arguments);
            return Task.FromResult(0);
        }
    }
}
