/*
 * Checks that the UDP driver sends queued datagrams one at a time and holds the next until a reply
 * to the previous one arrives. EchoDriver records each reply and acknowledges the current item on
 * any incoming datagram. The test plays the remote side with a UdpClient bound to a free loopback
 * port.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using BOSCommon.Drivers;
using BOSCommon.Drivers.Common;
using Xunit;

namespace Drivers.Tests
{
    public class UdpTests
    {
        private sealed class EchoDriver : BOSUdpClient
        {
            public EchoDriver(int remotePort)
                : base(null, "127.0.0.1", remotePort, 0, AddressFamily.InterNetwork)
            {
            }

            public BlockingCollection<string> Received { get; } = new BlockingCollection<string>();

            /// <summary>
            /// Any datagram counts as the answer: its first length bytes are decoded and the
            /// current item is acknowledged, with neither sender nor content checked.
            /// </summary>
            public override async Task OnReceiveAsync(byte[] response, int length, IPEndPoint senderAddress)
            {
                Received.Add(Encoding.ASCII.GetString(response, 0, length));
                if (await GetLastPacketAsync() is QueueItemAck item)
                {
                    await item.OnAckAsync();
                }
            }
        }

        [Fact]
        public async Task Queued_datagrams_go_out_one_at_a_time_and_replies_come_back()
        {
            // Port 0 lets the system pick a free port, which the next line reads back.
            using var peer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            var port = ((IPEndPoint)peer.Client.LocalEndPoint).Port;
            var driver = new EchoDriver(port);
            await driver.ConnectAsync();
            try
            {
                driver.Enqueue(new QueueItemAck("a", Encoding.ASCII.GetBytes("ping")));
                driver.Enqueue(new QueueItemAck("b", Encoding.ASCII.GetBytes("pong")));

                var first = await peer.ReceiveAsync();
                Assert.Equal("ping", Encoding.ASCII.GetString(first.Buffer));
                // The second datagram waits for the answer to the first.
                var second = peer.ReceiveAsync();
                // The second datagram must not arrive within 500 ms while the first is still
                // unacknowledged.
                Assert.False(await Task.WhenAny(second, Task.Delay(500)) == second);
                // Replying to the first datagram's source address reaches the driver's own socket,
                // and 5 is the byte length of "reply".
                await peer.SendAsync(Encoding.ASCII.GetBytes("reply"), 5, first.RemoteEndPoint);
                Assert.True(driver.Received.TryTake(out var reply, 5000));
                Assert.Equal("reply", reply);
                // Only after the reply is acknowledged does "pong" go out.
                Assert.True(await Task.WhenAny(second, Task.Delay(5000)) == second);
                Assert.Equal("pong", Encoding.ASCII.GetString(second.Result.Buffer));
            }
            finally
            {
                await driver.DisconnectAsync();
            }
        }
    }
}
