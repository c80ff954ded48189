using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BOSCloud;
using BOSCloud.Data;
using BOSCloud.Enums;
using BOSCloudStub;
using BOSCommon.Cloud;
using Xunit;

namespace Services.Tests
{
    /// <summary>The cloud client against the stand-in, in-process on a free loopback port.</summary>
    public class CloudClientTests : IDisposable
    {
        private readonly string mOutbox = Path.GetTempFileName();
        private readonly CloudStubServer mStub;
        private readonly BOSCloudClient mClient;

        public CloudClientTests()
        {
            string prefix = "http://127.0.0.1:" + FreePort() + "/";
            mStub = new CloudStubServer(prefix, mOutbox);
            mStub.Start();
            mClient = new BOSCloudClient(new Uri(prefix));
        }

        public void Dispose()
        {
            mClient.Dispose();
            mStub.Dispose();
            File.Delete(mOutbox);
        }

        [Fact]
        public async Task TheLicenceIsAlwaysRefused()
        {
            License2 license = await mClient.GetLicenseAsync("hw-1", "Test Server", "4.12.2");

            Assert.NotEqual(License2Status.Ok, license.LicenseStatus);
            Assert.Equal(License2Status.NotValid, license.LicenseStatus);
            Assert.Equal("Test Server", license.ServerName);
            Assert.False(license.SupportActive);
        }

        [Fact]
        public async Task AnUnreachableCloudGivesAnInvalidLicence()
        {
            using (var client = new BOSCloudClient(new Uri("http://127.0.0.1:" + FreePort() + "/")))
            {
                License2 license = await client.GetLicenseAsync("hw-1", "Test Server", "4.12.2");
                Assert.Equal(License2Status.Invalid, license.LicenseStatus);
            }
        }

        [Fact]
        public async Task RelayCallsAreRecordedInTheOutbox()
        {
            SendMessageResult mail = await mClient.SendEmailAsync("id", "user@example.com", "Subject", "Body");
            SendMessageResult push = await mClient.SendNotificationiOSAsync("id", "token", "Alarm", PushNotificationTypes.ToWireValue(PushNotificationType.Critical));
            SendMessageResult sync = await mClient.SyncAPIAccessesAsync("id", new List<ApiAccess> { new ApiAccess { EmailNormalized = "a@b.c", GroupName = "Home", Type = ApiType.Alexa } });

            SendMessageResult requestSync = await mClient.RequestSyncAsync("a@b.c");

            Assert.True(mail.Success && push.Success && sync.Success && requestSync.Success);
            string outbox = File.ReadAllText(mOutbox);
            Assert.Contains("/api/email", outbox);
            Assert.Contains("user@example.com", outbox);
            Assert.Contains("\"critical\"", outbox);
            Assert.Contains("/api/apiaccess", outbox);
            Assert.Contains("/api/google/requestsync", outbox);
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
