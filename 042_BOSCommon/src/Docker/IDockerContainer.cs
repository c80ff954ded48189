using System;
using System.Threading;
using System.Threading.Tasks;

namespace BOSCommon.Docker
{
    /// <summary>A container the server runs for a node (see <see cref="DockerManager.GetContainer"/>).</summary>
    public interface IDockerContainer
    {
        /// <summary>Pulls the image when missing and creates the container afresh; false when Docker refuses.</summary>
        Task<bool> InitializeAsync();

        Task StartAsync();

        Task StopAsync();

        /// <summary>Waits until the container reports healthy (or running, for an image without a health check); throws TimeoutException after the timeout.</summary>
        Task WaitForHealthyAsync(TimeSpan timeout, CancellationToken ct);
    }
}
