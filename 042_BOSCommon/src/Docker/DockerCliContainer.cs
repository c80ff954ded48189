/*
 * Drives one container through the docker command-line tool, starting one process per step.
 * InitializeAsync must run first: it makes sure the image is present and recreates the container
 * from the config. StartAsync and StopAsync then run the container, and WaitForHealthyAsync polls
 * its state. While the container runs, a docker logs process streams its output to the caller's
 * line callback. mLogs holds that process and is the only state shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Helpers.Instance;
using BOSCommon.Log.Common;

namespace BOSCommon.Docker
{
    /// <summary>
    /// A container run through the docker command (which reaches the engine DOCKER_HOST names, or
    /// the local one). Its output lines go to the caller's line callback while it runs; the steps
    /// are logged to the device log under the caller's source.
    /// </summary>
    internal class DockerCliContainer : IDockerContainer
    {
        private readonly DockerContainerConfig mConfig;
        private readonly string mLogSource;
        private readonly Action<string> mWriteLog;
        /// <summary>
        /// The running docker logs process, or null. It is replaced on each start and killed on
        /// stop.
        /// </summary>
        private Process mLogs;

        public DockerCliContainer(DockerContainerConfig config, string logSource, Action<string> writeLog)
        {
            mConfig = config;
            mLogSource = logSource;
            mWriteLog = writeLog;
        }

        public async Task<bool> InitializeAsync()
        {
            // A nonzero exit from image inspect is taken to mean the image is not local, so it is
            // pulled. A failed pull throws.
            if ((await RunAsync("image", "inspect", mConfig.ImageSource)).ExitCode != 0)
            {
                Log(MessageType.Info, $"Pulling {mConfig.ImageSource} for {mConfig.DisplayName}.");
                await RunCheckedAsync("pull", mConfig.ImageSource);
            }
            // Removes any container left with this name. Its result is not checked, so a missing
            // container is not an error.
            await RunAsync("rm", "-f", mConfig.ContainerName);

            // Any policy other than UnlessStopped maps to no restart.
            var args = new List<string> { "create", "--name", mConfig.ContainerName, "--restart", mConfig.RestartPolicy == DockerRestartPolicy.UnlessStopped ? "unless-stopped" : "no" };
            if (!string.IsNullOrEmpty(mConfig.User))
            {
                args.AddRange(new[] { "--user", mConfig.User });
            }
            if (!string.IsNullOrEmpty(mConfig.NetworkMode))
            {
                args.AddRange(new[] { "--network", mConfig.NetworkMode });
            }
            // Each mount becomes -v host:container and each variable becomes -e key=value. For
            // example, mounting /data at /app/data adds "-v" "/data:/app/data".
            args.AddRange(mConfig.BindMounts.SelectMany(m => new[] { "-v", m.HostPath + ":" + m.ContainerPath }));
            args.AddRange(mConfig.EnvironmentVariables.SelectMany(e => new[] { "-e", e.Key + "=" + e.Value }));
            args.Add(mConfig.ImageSource);
            await RunCheckedAsync(args.ToArray());
            return true;
        }

        public async Task StartAsync()
        {
            await RunCheckedAsync("start", mConfig.ContainerName);
            Log(MessageType.Info, $"{mConfig.DisplayName} container started.");
            // Ends a log stream from an earlier start before opening a new one, so only one
            // process follows the container.
            StopLogs();
            mLogs = Process.Start(CreateStartInfo("logs", "--follow", "--since", "0s", mConfig.ContainerName));
            mLogs.OutputDataReceived += (s, e) => { if (e.Data != null) mWriteLog?.Invoke(e.Data); };
            mLogs.ErrorDataReceived += (s, e) => { if (e.Data != null) mWriteLog?.Invoke(e.Data); };
            mLogs.BeginOutputReadLine();
            mLogs.BeginErrorReadLine();
        }

        public async Task StopAsync()
        {
            StopLogs();
            await RunCheckedAsync("stop", mConfig.ContainerName);
            Log(MessageType.Info, $"{mConfig.DisplayName} container stopped.");
        }

        public async Task WaitForHealthyAsync(TimeSpan timeout, CancellationToken ct)
        {
            DateTime end = DateTime.UtcNow + timeout;
            while (true)
            {
                (int exitCode, string output) = await RunAsync("inspect", "--format", "{{if .State.Health}}{{.State.Health.Status}}{{else}}{{.State.Status}}{{end}}", mConfig.ContainerName);
                string state = output.Trim();
                // The template prints the health status when the container has a health check and
                // the plain state otherwise, so "running" counts only for containers without a
                // check.
                if (exitCode == 0 && (state == "healthy" || state == "running"))
                {
                    return;
                }
                // Checked after the probe, so at least one probe is made even with a zero timeout.
                // With a 30 s timeout, probes repeat every 2 s until one passes or the time is up.
                if (DateTime.UtcNow >= end)
                {
                    throw new TimeoutException($"{mConfig.DisplayName} container is not healthy after {timeout} (state: {state}).");
                }
                // Cancelling ct makes the delay throw, ending the wait with a cancellation rather
                // than a timeout.
                await Task.Delay(TimeSpan.FromSeconds(2), ct);
            }
        }

        private void StopLogs()
        {
            try
            {
                // Kill can throw InvalidOperationException if the process exits between the check
                // and the call. That exception is swallowed, since the process only needs to end.
                if (mLogs != null && !mLogs.HasExited)
                {
                    mLogs.Kill();
                }
            }
            catch (InvalidOperationException)
            {
            }
            mLogs?.Dispose();
            mLogs = null;
        }

        private void Log(MessageType type, string message)
        {
            BOSServerInstance.Server?.LogDeviceMessage(type, "BOSCommon.Docker", mLogSource, message);
        }

        private async Task RunCheckedAsync(params string[] args)
        {
            (int exitCode, string output) = await RunAsync(args);
            if (exitCode != 0)
            {
                // The message names the subcommand (args[0]) and includes the combined output.
                throw new InvalidOperationException($"docker {args[0]} failed ({exitCode}): {output.Trim()}");
            }
        }

        private static Task<(int ExitCode, string Output)> RunAsync(params string[] args)
        {
            return Task.Run(() =>
            {
                using (Process process = Process.Start(CreateStartInfo(args)))
                {
                    // Standard error is drained in the background while standard output is read,
                    // so neither pipe fills up and blocks docker. The two texts are returned
                    // joined, output first.
                    Task<string> error = process.StandardError.ReadToEndAsync();
                    string output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    return (process.ExitCode, output + error.Result);
                }
            });
        }

        private static ProcessStartInfo CreateStartInfo(params string[] args)
        {
            // Every argument is wrapped in double quotes with inner quotes escaped, so a path or
            // value with spaces reaches docker as one argument.
            return new ProcessStartInfo("docker", string.Join(" ", args.Select(a => "\"" + a.Replace("\"", "\\\"") + "\"")))
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
        }
    }
}
