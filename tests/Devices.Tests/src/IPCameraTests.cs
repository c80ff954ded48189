/*
 * Drives an IPCamera node end to end against an IPCameraDevice on loopback. Discovery fills the
 * ONVIF address, and Configure fills the snapshot source and PTZ support. After server.Restart the
 * node is looked up again, then fetches snapshots, sends PTZ moves and follows motion events.
 * Camera counters (Subscriptions, Refused, SnapshotsServed, Operations) are read before and after
 * an action, so only that action's effect counts. The environment variables and the debug flag are
 * process-wide, so finally blocks clear them.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using BOSCommon.Log.Data;
using BOSCommon.Log.Filters;
using BOSServer.Tests;
using Devices.Scenarios;
using IPCamera.StandIn;
using RenriLia.IPCamera.Common;
using Xunit;

namespace Devices.Tests
{
    /// <summary>
    /// The IP camera node against the camera stand-in on 127.0.0.1: found by WS-Discovery (aimed at the
    /// stand-in by BOS_WSD_ADDRESS), configured over ONVIF with a UsernameToken, then, after the server
    /// starts again, snapshots behind HTTP digest, PTZ moves and motion from a pull-point event.
    /// </summary>
    public class IPCameraTests
    {
        [Fact]
        public async Task IPCamera_reads_snapshots_moves_PTZ_and_shows_motion_from_an_event()
        {
            Environment.SetEnvironmentVariable("no_proxy", "127.0.0.1");
            using var camera = new IPCameraDevice(IPAddress.Loopback, TestDataFolder.FreePort(), "admin", "secret");
            camera.Start();
            int discoveryPort = TestDataFolder.FreePort();
            camera.StartDiscovery(discoveryPort);
            // Must be set before DiscoverAsync, so WS-Discovery goes to the camera's discovery
            // port.
            Environment.SetEnvironmentVariable("BOS_WSD_ADDRESS", "127.0.0.1:" + discoveryPort);
            try
            {
                using var server = new ServerFixture();
                var host = server.Devices.AddSubnode("Camera", new RenriLia.IPCamera.IPCamera());
                var found = await ((RenriLia.IPCamera.IPCamera)host.NodeObject).DiscoverAsync();
                // Single throws unless discovery found exactly one camera.
                host.CallFunction("DiscoveryComplete", (CameraDiscoveryData)found.Single());
                Assert.Equal(camera.BaseUrl + "/onvif/device_service", host.GetSetting("OnvifServiceAddress"));

                host.SetSetting("Username", "admin");
                host.SetSetting("Password", "secret");
                host.SetSetting("UseDigest", true);
                host.CallFunction("Configure");
                // The stored source keeps the %ip placeholder rather than the address.
                Assert.Equal("http://%ip:" + camera.Port + "/snapshot.jpg", host.GetSetting("JPEGSource"));
                Assert.True((bool)host.GetSetting("SupportsPTZ"));
                await Wait.UntilAsync(() => (bool)host.GetValue("Connected"), 15000, "the first snapshot");
                // Counted before the restart, so the wait below needs a new subscription made by
                // the restarted node.
                int subscriptions = camera.Subscriptions;
                server.Restart();

                // After Restart the node is fetched again by name, and everything below uses that
                // lookup.
                host = server.Devices.GetNode("Camera", true);
                await Wait.UntilAsync(() => camera.Subscriptions > subscriptions && ((byte[])host.CallFunction("GetSnapshot")).Length > 0, 20000, "a snapshot and the event subscription");
                var snapshot = (byte[])host.CallFunction("GetSnapshot");
                // 0xFF 0xD8 is the JPEG start-of-image marker.
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, snapshot.Take(2).ToArray());

                // Move left for a moment, then stop: the camera keeps the pan it was driven to.
                host.CallFunction("MoveLeft");
                await Task.Delay(500);
                host.CallFunction("StopMoving");
                // Operations is filtered, so other calls don't matter, but exactly one
                // ContinuousMove followed by one Stop must appear.
                Assert.True(camera.Position.Pan < -0.1, "pan " + camera.Position.Pan);
                Assert.Equal(new[] { "ContinuousMove", "Stop" }, camera.Operations.Where(x => x == "ContinuousMove" || x == "Stop"));

                camera.RaiseMotion(true);
                // Motion must first become true from the event and then clear from the second
                // event.
                await Wait.UntilAsync(() => (bool)host.GetValue("Motion"), 15000, "motion");
                camera.RaiseMotion(false);
                await Wait.UntilAsync(() => !(bool)host.GetValue("Motion"), 15000, "motion to end");

                // A wrong password: the camera refuses the UsernameToken and Configure reports it.
                var wrong = server.Devices.AddSubnode("Porch", new RenriLia.IPCamera.IPCamera());
                // Porch gets an IP, the service address and a wrong password, but no Username.
                wrong.SetSetting("IP", "127.0.0.1");
                wrong.SetSetting("OnvifServiceAddress", camera.BaseUrl + "/onvif/device_service");
                wrong.SetSetting("Password", "wrong");
                wrong.SetSetting("UseDigest", true);
                // Read before Configure, so any increase comes from Porch's request.
                int refused = camera.Refused;
                wrong.CallFunction("Configure");
                Assert.True(camera.Refused > refused);
                // The message must match exactly and be logged under Porch's path.
                Assert.Contains(server.Main.Server.GetDeviceLogMessages(new LogFilter()), x => x.Device == wrong.Path && x.Message == "Error getting capabilities.");
                // A failed capabilities request leaves no snapshot source.
                Assert.Null(wrong.GetSetting("JPEGSource"));

                // Porch's client set its credentials: Camera's requests still carry Camera's own.
                double pan = camera.Position.Pan;
                // The pan is read first, so a rise of more than 0.1 shows Camera's moves are still
                // accepted after Porch's refusal.
                host.CallFunction("MoveRight");
                await Task.Delay(500);
                host.CallFunction("StopMoving");
                Assert.True(camera.Position.Pan > pan + 0.1, "pan " + camera.Position.Pan);
            }
            finally
            {
                // Runs after the using block has disposed the server.
                Environment.SetEnvironmentVariable("BOS_WSD_ADDRESS", null);
                Environment.SetEnvironmentVariable("no_proxy", null);
            }
        }

        [Fact]
        public async Task A_snapshot_source_given_as_https_is_not_fetched_over_plain_http()
        {
            Environment.SetEnvironmentVariable("no_proxy", "127.0.0.1");
            // Without debug logging, the failed fetch would not reach the debug log the wait below
            // reads.
            DebugLog.DebugEnabled = true;
            using var camera = new IPCameraDevice(IPAddress.Loopback, TestDataFolder.FreePort(), "admin", "secret");
            camera.Start();
            try
            {
                using var server = new ServerFixture();
                var host = server.Devices.AddSubnode("Camera", new RenriLia.IPCamera.IPCamera());
                host.SetSetting("IP", "127.0.0.1");
                host.SetSetting("Username", "admin");
                host.SetSetting("Password", "secret");
                host.SetSetting("UseDigest", true);
                // The stand-in speaks plain HTTP only: the https:// source fails instead of being fetched as http://.
                host.SetSetting("JPEGSource", "https://%ip:" + camera.Port + "/snapshot.jpg");
                server.Restart();
                // The large Limit keeps the entry from being left out among many others; the wait
                // ends once an entry names JpegDecoder.GetImageAsync.
                await Wait.UntilAsync(() => server.Main.Server.GetDebugLogMessages(new LogFilter { Limit = 10000 }).Any(x => x.Message.Contains("JpegDecoder.GetImageAsync")), 20000, "the failed https request");
                // Zero snapshots served shows the node never fell back to http.
                Assert.Equal(0, camera.SnapshotsServed);
            }
            finally
            {
                DebugLog.DebugEnabled = false;
                Environment.SetEnvironmentVariable("no_proxy", null);
            }
        }
    }
}
