/*
 * Tests the TCP driver's connection lifecycle: it reconnects after the peer drops it, keeps
 * retrying a refused connection until a listener appears, and stays down after DisconnectAsync.
 * The tests do not await events. Instead, UntilAsync polls the driver's Starts, Stops and
 * Connected values and the peer's Sessions count.
 */
using System;
using System.Threading.Tasks;
using Xunit;

namespace Drivers.Tests
{
    public class ReconnectTests
    {
        /// <summary>
        /// Checks condition every 50 ms and fails once ms (10 s by default) have passed. A
        /// condition that is already true returns at once, even with no time left.
        /// </summary>
        private static async Task UntilAsync(Func<bool> condition, int ms = 10000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(ms);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "Timed out.");
                await Task.Delay(50);
            }
        }

        [Fact]
        public async Task The_driver_connects_again_after_the_peer_drops_it()
        {
            using var peer = new LinePeer();
            // Kept outside the body so Connected can still be checked after RunAsync has
            // disconnected the driver.
            TestTcpDriver connected = null;
            await TestTcpDriver.RunAsync(peer, async driver =>
            {
                connected = driver;
                await UntilAsync(() => peer.Sessions == 1 && driver.Connected);

                peer.DropClients();
                // Expected sequence: one StopAsync for the dropped session, then a second
                // StartAsync and a second peer session before the driver reports connected again.
                await UntilAsync(() => driver.Stops == 1);
                await UntilAsync(() => peer.Sessions == 2 && driver.Starts == 2 && driver.Connected);

                // The new session carries the queue.
                var item = new TestItem("after");
                driver.Enqueue(item);
                Assert.Equal("after", peer.NextLine().Line);
                Assert.True(await Task.WhenAny(item.Acked.Task, Task.Delay(5000)) == item.Acked.Task);
            });

            // After RunAsync's DisconnectAsync, the driver must no longer report a connection.
            Assert.False(connected.Connected);
        }

        [Fact]
        public async Task A_refused_connection_is_tried_again_until_the_peer_is_there()
        {
            // Take a free port, then close it so the first attempts are refused.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var driver = new TestTcpDriver(port);
            // ConnectAsync returns even though nothing is listening yet, and the driver then
            // reports not connected.
            await driver.ConnectAsync();
            try
            {
                Assert.False(driver.Connected);
                // Gives the driver time for refused attempts before the port opens again.
                await Task.Delay(500);
                listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, port);
                listener.Start();
                var accepted = listener.AcceptTcpClientAsync();
                Assert.True(await Task.WhenAny(accepted, Task.Delay(10000)) == accepted, "The driver did not try again.");
                await UntilAsync(() => driver.Connected);
                // Closes the accepted socket; the finally block then disconnects the driver and
                // stops the listener even when an assertion failed.
                accepted.Result.Close();
            }
            finally
            {
                await driver.DisconnectAsync();
                listener.Stop();
            }
        }

        [Fact]
        public async Task After_disconnect_nothing_reconnects()
        {
            using var peer = new LinePeer();
            var driver = new TestTcpDriver(peer.Port);
            await driver.ConnectAsync();
            await UntilAsync(() => driver.Connected);
            await driver.DisconnectAsync();
            // The one-second pause spans several 300 reconnect delays, and a single peer session
            // shows that no attempt followed the disconnect.
            await Task.Delay(1000);
            Assert.Equal(1, peer.Sessions);
            Assert.False(driver.Connected);
        }
    }
}
