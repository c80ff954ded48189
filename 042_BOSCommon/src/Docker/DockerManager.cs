using System;
using System.Net.Http;

namespace BOSCommon.Docker
{
    /// <summary>
    /// Reaches a Docker engine over its HTTP API. The engine's address comes from DOCKER_HOST
    /// (only tcp:// addresses are used); without one, or when the engine does not answer, the
    /// hardware counts as not supporting Docker.
    /// </summary>
    public class DockerManager
    {
        private readonly Lazy<bool> mSupported;

        public DockerManager()
            : this(Environment.GetEnvironmentVariable("DOCKER_HOST"))
        {
        }

        public DockerManager(string dockerHost)
        {
            if (!string.IsNullOrWhiteSpace(dockerHost) && dockerHost.StartsWith("tcp://", StringComparison.OrdinalIgnoreCase))
            {
                EngineUrl = new Uri("http://" + dockerHost.Substring("tcp://".Length).TrimEnd('/') + "/");
            }
            mSupported = new Lazy<bool>(Ping);
        }

        /// <summary>Address of the engine's API, null when none is set.</summary>
        public Uri EngineUrl { get; }

        /// <summary>A container run through the docker command; its output lines go to writeLog.</summary>
        public IDockerContainer GetContainer(DockerContainerConfig config, string logSource, Action<string> writeLog)
        {
            return new DockerCliContainer(config, logSource, writeLog);
        }

        /// <summary>True when a Docker engine answered the first ping.</summary>
        public bool IsHardwareSupported => mSupported.Value;

        private bool Ping()
        {
            if (EngineUrl == null)
            {
                return false;
            }
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) })
                {
                    HttpResponseMessage response = client.GetAsync(new Uri(EngineUrl, "_ping")).GetAwaiter().GetResult();
                    return response.IsSuccessStatusCode;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
