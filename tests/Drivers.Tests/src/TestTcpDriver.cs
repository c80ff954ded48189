/*
 * Provides the driver and queue item that the TCP tests share. TestTcpDriver connects to a
 * loopback port and counts StartAsync and StopAsync calls. It reads incoming data as newline-split
 * lines and turns each "ACK " line into an acknowledgement of whatever item GetLastPacketAsync
 * returns. TestItem records in completion sources whether it ended by acknowledgement or by
 * timeout, and it can be told to resume the queue on timeout instead of taking the base handling.
 */
using System.Collections.Concurrent;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Drivers;
using BOSCommon.Drivers.Common;
using BOSCommon.Drivers.Parsers;

namespace Drivers.Tests
{
    /// <summary>
    /// A line-based TCP driver: every received line "ACK x" acknowledges the item sent last.
    /// </summary>
    public sealed class TestTcpDriver : BOSTcpClient
    {
        /// <summary>
        /// The host is always IPv4 loopback, and only the port varies per test.
        /// </summary>
        public TestTcpDriver(int port)
            : base(null, "127.0.0.1", port)
        {
        }

        /// <summary>
        /// A short value keeps the reconnect tests well inside their 10 s polling limits.
        /// </summary>
        protected override int ReconnectDelay => 300;

        /// <summary>
        /// These are public fields rather than properties so Interlocked can update them by
        /// reference from connection callbacks.
        /// </summary>
        public int Starts;

        public int Stops;

        /// <summary>
        /// Every decoded line, in arrival order.
        /// </summary>
        public BlockingCollection<string> Received { get; } = new BlockingCollection<string>();

        /// <summary>Runs <paramref name="body"/> with a driver connected to <paramref name="peer"/>; disconnects after.</summary>
        public static async Task RunAsync(LinePeer peer, System.Func<TestTcpDriver, Task> body)
        {
            var driver = new TestTcpDriver(peer.Port);
            await driver.ConnectAsync();
            try
            {
                // DisconnectAsync runs even when body throws, so a failed assertion does not leave
                // a driver that keeps reconnecting.
                await body(driver);
            }
            finally
            {
                await driver.DisconnectAsync();
            }
        }

        /// <summary>
        /// Runs on every connection, including reconnects; Starts counts them.
        /// </summary>
        public override Task StartAsync()
        {
            Interlocked.Increment(ref Starts);
            // A new LineParser on byte 10 (newline) per connection, so no partial line carries
            // over from an earlier session.
            Parser = new LineParser(new byte[] { 10 });
            ConnectionEstablished();
            return Task.CompletedTask;
        }

        public override Task StopAsync()
        {
            Interlocked.Increment(ref Stops);
            return Task.CompletedTask;
        }

        public override async Task OnReceiveAsync(byte[] data)
        {
            var line = Encoding.ASCII.GetString(data);
            Received.Add(line);
            // Any line that starts with "ACK " acknowledges the item currently sent last, whatever
            // text follows. The item named in the line is never compared.
            if (line.StartsWith("ACK ") && await GetLastPacketAsync() is QueueItemAck item)
            {
                await item.OnAckAsync();
            }
        }
    }

    /// <summary>An item that waits for its acknowledgement and records how it ended.</summary>
    public sealed class TestItem : QueueItemAck
    {
        /// <summary>
        /// The acknowledgement timeout, 3000 unless the test passes another value.
        /// </summary>
        private readonly double mTimeout;

        public TestItem(string text, double timeout = 3000)
            : base(text, Encoding.ASCII.GetBytes(text + "\n"))
        {
            mTimeout = timeout;
        }

        public override double AckTimeout => mTimeout;

        /// <summary>
        /// Acked and TimedOut let tests await how the item ended, and TrySetResult keeps repeated
        /// calls harmless.
        /// </summary>
        public TaskCompletionSource<bool> Acked { get; } = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        public TaskCompletionSource<bool> TimedOut { get; } = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        /// <summary>When true, a timeout only lets the queue go on (no requeue, no reconnect).</summary>
        public bool ResumeOnTimeout { get; set; }

        public override async Task OnAckAsync()
        {
            // The item is marked before the base handling runs, so the flag is set even if that
            // handling throws.
            Acked.TrySetResult(true);
            await base.OnAckAsync();
        }

        public override async Task OnAckTimeoutAsync()
        {
            TimedOut.TrySetResult(true);
            // With ResumeOnTimeout the base timeout handling is skipped entirely, and ResumeAsync
            // only lets the queue continue.
            if (ResumeOnTimeout)
            {
                await ResumeAsync();
            }
            else
            {
                await base.OnAckTimeoutAsync();
            }
        }
    }
}
