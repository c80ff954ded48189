using System.Collections.Generic;

namespace BOSCommon.Docker
{
    public class DockerContainerConfig
    {
        /// <summary>The image reference pulled and run, e.g. "registry/name:version".</summary>
        public string ImageSource { get; set; }

        public string ContainerName { get; set; }

        /// <summary>The name the container has in log lines.</summary>
        public string DisplayName { get; set; }

        /// <summary>uid:gid the container's processes run as.</summary>
        public string User { get; set; }

        public string NetworkMode { get; set; }

        public DockerRestartPolicy RestartPolicy { get; set; }

        public List<DockerBindMount> BindMounts { get; set; } = new List<DockerBindMount>();

        public Dictionary<string, string> EnvironmentVariables { get; set; } = new Dictionary<string, string>();
    }
}
