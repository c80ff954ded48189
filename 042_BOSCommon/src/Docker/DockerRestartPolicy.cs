/*
 * Names the restart choices a DockerContainerConfig can carry for its container.
 */
namespace BOSCommon.Docker
{
    /// <summary>Docker's --restart policies.</summary>
    public enum DockerRestartPolicy
    {
        No,
        UnlessStopped,
    }
}
