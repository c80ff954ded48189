/*
 * Checks BOSTcpClient's cyclic reading against a LinePeer that never answers. PollingDriver turns
 * on cyclic reading with two poll items and a 100 ms read delay. The test then watches the order
 * in which lines reach the peer after a write is queued in the middle of polling.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using BOSCommon.Drivers;
using BOSCommon.Drivers.Common;
using Xunit;

namespace Drivers.Tests
{
    public class CyclicalReadTests
    {
        /// <summary>Polls "poll1" and "poll2" every cycle, 100 ms apart.</summary>
        private sealed class PollingDriver : BOSTcpClient
        {
            public PollingDriver(int port) : base(null, "127.0.0.1", port)
            {
            }

            public override bool CyclicalRead => true;

            public override int ReadDelay => 100;

            public override List<QueueItem> GetReadItems()
            {
                return new List<QueueItem>
                {
                    new QueueItem("poll1", Encoding.ASCII.GetBytes("poll1\n")),
                    new QueueItem("poll2", Encoding.ASCII.GetBytes("poll2\n")),
                };
            }

            /// <summary>
            /// StartAsync only marks the connection as established and sends no handshake to the
            /// peer.
            /// </summary>
            public override Task StartAsync()
            {
                ConnectionEstablished();
                return Task.CompletedTask;
            }
        }

        [Fact]
        public async Task Read_items_repeat_each_cycle_and_written_items_go_first()
        {
            // Reply returns null, so the peer stays silent and the only traffic is the driver's
            // own writes.
            using var peer = new LinePeer { Reply = line => null };
            var driver = new PollingDriver(peer.Port);
            await driver.ConnectAsync();
            try
            {
                // Waiting for the first poll proves the cycle is running before the write is
                // queued.
                Assert.Equal("poll1", peer.NextLine().Line);
                driver.Enqueue(new QueueItem("write", Encoding.ASCII.GetBytes("write\n")));
                var lines = new List<string>();
                for (var i = 0; i < 5; i++)
                {
                    lines.Add(peer.NextLine().Line);
                }

                // The write goes out right after the read item being sent, before the next poll.
                Assert.Equal("write", lines[0]);
                Assert.Contains("poll1", lines);
                Assert.Contains("poll2", lines);
            }
            finally
            {
                await driver.DisconnectAsync();
            }
        }
    }
}
