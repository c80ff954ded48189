/*
 * Holds one host path and the container path it is bound to.
 */
namespace BOSCommon.Docker
{
    public class DockerBindMount
    {
        public string HostPath { get; set; }

        public string ContainerPath { get; set; }
    }
}
