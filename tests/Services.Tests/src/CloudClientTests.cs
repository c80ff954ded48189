/*
 * Checks that when nothing listens at the cloud address, a licence request finishes without an
 * exception and gives an Invalid status. FreePort supplies a loopback port that has no listener.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BOSCloud.Data;
using BOSCloud.Enums;
using BOSCommon.Cloud;
using Xunit;

namespace Services.Tests
{
    /// <summary>The cloud client when the cloud does not answer.</summary>
    public class CloudClientTests
    {
        [Fact]
        public async Task AnUnreachableCloudGivesAnInvalidLicence()
        {
            using (var client = new BOSCloudClient(new Uri("http://127.0.0.1:" + FreePort() + "/")))
            {
                License2 license = await client.GetLicenseAsync("hw-1", "Test Server", "4.12.2");
                Assert.Equal(License2Status.Invalid, license.LicenseStatus);
            }
        }

        private static int FreePort()
        {
            // Port 0 lets the system pick a free port. The listener is stopped at once, so nothing
            // answers on that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
