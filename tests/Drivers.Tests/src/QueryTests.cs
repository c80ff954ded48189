/*
 * Tests how the TCP driver's queue treats items that need more than an acknowledgement. One case
 * is a query that holds the queue until it is answered or its response timeout fires; the other is
 * an item whose acknowledgement-timeout handler writes it once more. Each test runs inside
 * TestTcpDriver.RunAsync against a LinePeer, enqueues items and reads the lines the peer received,
 * in order and with arrival times, to see when each item left. ReadItem and RetryItem record their
 * timeout callbacks so a test can tell which path ended the wait.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using BOSCommon.Drivers.Common;
using Xunit;

namespace Drivers.Tests
{
    public class QueryTests
    {
        /// <summary>A read request: acknowledged first, answered later.</summary>
        private sealed class ReadItem : QueueItemAckQuery
        {
            public ReadItem(string text)
            {
                Name = text;
                // Name keeps the bare text, while the bytes on the wire end in a newline so each
                // item reaches the peer as one separate line.
                Data = Encoding.ASCII.GetBytes(text + "\n");
            }

            /// <summary>
            /// The timeout test expects the next item at least 500 ms after this one, which leaves
            /// 100 ms of slack below this value.
            /// </summary>
            public override double ResponseTimeout => 600;

            /// <summary>
            /// RunContinuationsAsynchronously keeps an awaiting test from running inline inside the
            /// driver's timeout callback.
            /// </summary>
            public TaskCompletionSource<bool> ResponseTimedOut { get; } = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            public override Task OnResponseTimeoutAsync()
            {
                // TrySetResult does not throw if the timeout is reported again, and the base
                // handling still runs after the flag is set.
                ResponseTimedOut.TrySetResult(true);
                return base.OnResponseTimeoutAsync();
            }
        }

        /// <summary>Written again once when its acknowledgement times out.</summary>
        private sealed class RetryItem : QueueItemAck
        {
            public RetryItem(string text)
                : base(text, Encoding.ASCII.GetBytes(text + "\n"))
            {
            }

            /// <summary>
            /// Each acknowledgement wait lasts 300, and with two timeouts the item holds the queue
            /// for two such waits before "next" leaves.
            /// </summary>
            public override double AckTimeout => 300;

            public int Timeouts;

            public override async Task OnAckTimeoutAsync()
            {
                // First timeout: Timeouts goes from 0 to 1 and the item is written again on the
                // same connection. Second timeout: Timeouts becomes 2 and ResumeAsync lets the
                // queue continue without a third write.
                if (++Timeouts == 1)
                {
                    await ResendAsync();
                }
                else
                {
                    await ResumeAsync();
                }
            }
        }

        [Fact]
        public async Task A_query_holds_the_queue_after_its_acknowledgement_until_it_is_answered()
        {
            using var peer = new LinePeer();
            await TestTcpDriver.RunAsync(peer, async driver =>
            {
                var read = new ReadItem("read");
                var next = new TestItem("next");
                driver.Enqueue(read);
                driver.Enqueue(next);

                // The query must go out first, and no further line may reach the peer within the
                // next 300 ms.
                Assert.Equal("read", peer.NextLine().Line);
                // "ACK read" came back: the answer is still awaited, so "next" waits.
                Assert.False(peer.Lines.TryTake(out _, 300), "The next item left before the answer.");
                // Resuming the query by hand releases the queue, and since this happens well
                // before 600 the response timeout must not have fired.
                await read.ResumeAsync();
                Assert.Equal("next", peer.NextLine().Line);
                Assert.False(read.ResponseTimedOut.Task.IsCompleted);
            });
        }

        [Fact]
        public async Task An_unanswered_query_times_out_and_the_queue_goes_on()
        {
            using var peer = new LinePeer();
            await TestTcpDriver.RunAsync(peer, async driver =>
            {
                var read = new ReadItem("read");
                driver.Enqueue(read);
                driver.Enqueue(new TestItem("next"));

                // Nobody resumes the query here, so "next" can only follow once the 600 response
                // timeout has run out.
                var first = peer.NextLine();
                var second = peer.NextLine();
                Assert.Equal("next", second.Line);
                Assert.True(second.Time - first.Time >= TimeSpan.FromMilliseconds(500));
                Assert.True(read.ResponseTimedOut.Task.IsCompleted);
            });
        }

        [Fact]
        public async Task A_resend_from_the_timeout_handler_writes_the_item_again()
        {
            using var peer = new LinePeer();
            // The peer never replies, so every acknowledgement wait ends in a timeout.
            peer.Reply = line => null;
            await TestTcpDriver.RunAsync(peer, async driver =>
            {
                var item = new RetryItem("retry");
                driver.Enqueue(item);
                driver.Enqueue(new TestItem("next"));

                // Expected order: the first write, the resend from the first timeout, then "next"
                // once the second timeout resumes. A single session shows the resend reused the
                // open connection.
                Assert.Equal("retry", peer.NextLine().Line);
                Assert.Equal("retry", peer.NextLine().Line);
                Assert.Equal("next", peer.NextLine().Line);
                Assert.Equal(2, item.Timeouts);
                Assert.Equal(1, peer.Sessions);
            });
        }
    }
}
