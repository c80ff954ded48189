/*
 * Tests the acknowledgement rules of the TCP driver's queue: only one item is in flight at a time,
 * a timeout either resumes the queue or resends the item on a new connection, and an
 * acknowledgement releases only the item currently awaited. Each test shapes the peer's Reply
 * function and enqueues TestItem instances. It then checks the order and timing of the lines at
 * the peer and the Acked and TimedOut completion sources that the items set.
 */
using System;
using System.Threading.Tasks;
using Xunit;

namespace Drivers.Tests
{
    public class QueueTests
    {
        /// <summary>
        /// Fails the test when task has not finished within ms (10 s by default), then awaits it so
        /// any exception it holds is rethrown.
        /// </summary>
        private static async Task WaitAsync(Task task, int ms = 10000)
        {
            Assert.True(await Task.WhenAny(task, Task.Delay(ms)) == task, "Timed out.");
            await task;
        }

        [Fact]
        public async Task An_item_waiting_for_its_acknowledgement_holds_the_next_one()
        {
            using var peer = new LinePeer();
            // The peer answers after 400 ms, so the second item may only leave after that.
            peer.Reply = line =>
            {
                // The sleep delays each ACK by 400 ms, which is the gap the test expects between
                // the two writes.
                System.Threading.Thread.Sleep(400);
                return "ACK " + line + "\n";
            };
            await TestTcpDriver.RunAsync(peer, async driver =>
            {
                var first = new TestItem("one");
                var second = new TestItem("two");
                driver.Enqueue(first);
                driver.Enqueue(second);

                var line1 = peer.NextLine();
                var line2 = peer.NextLine();
                Assert.Equal("one", line1.Line);
                Assert.Equal("two", line2.Line);
                // The bound is 350 rather than 400 to leave slack for timer and scheduling jitter.
                Assert.True(line2.Time - line1.Time >= TimeSpan.FromMilliseconds(350), "The second item left before the first was acknowledged.");
                await WaitAsync(first.Acked.Task);
                await WaitAsync(second.Acked.Task);
                // The 3000 default timeout is never reached because the ACK arrives after about
                // 400 ms.
                Assert.False(first.TimedOut.Task.IsCompleted);
            });
        }

        [Fact]
        public async Task An_unanswered_item_times_out_and_the_queue_goes_on()
        {
            using var peer = new LinePeer();
            // Only "silent" gets no ACK, and every other line is acknowledged.
            peer.Reply = line => line == "silent" ? null : "ACK " + line + "\n";
            await TestTcpDriver.RunAsync(peer, async driver =>
            {
                // With a 300 timeout and ResumeOnTimeout, the queue moves on without a resend or
                // reconnect, and "next" must follow at least 250 ms later.
                var silent = new TestItem("silent", 300) { ResumeOnTimeout = true };
                var next = new TestItem("next");
                driver.Enqueue(silent);
                driver.Enqueue(next);

                var line1 = peer.NextLine();
                var line2 = peer.NextLine();
                Assert.Equal("next", line2.Line);
                Assert.True(line2.Time - line1.Time >= TimeSpan.FromMilliseconds(250));
                await WaitAsync(silent.TimedOut.Task);
                await WaitAsync(next.Acked.Task);
                // The timeout path must not also have marked the item as acknowledged.
                Assert.False(silent.Acked.Task.IsCompleted);
            });
        }

        [Fact]
        public async Task By_default_a_timed_out_item_is_sent_again_on_a_new_connection()
        {
            using var peer = new LinePeer();
            var answered = 0;
            // The first copy gets no answer; the copy sent again is answered.
            peer.Reply = line => System.Threading.Interlocked.Increment(ref answered) == 1 ? null : "ACK " + line + "\n";
            await TestTcpDriver.RunAsync(peer, async driver =>
            {
                // ResumeOnTimeout is false, so the timeout falls through to the base handling. The
                // test expects that handling to reconnect and write the item again.
                var item = new TestItem("again", 300);
                driver.Enqueue(item);

                Assert.Equal("again", peer.NextLine().Line);
                await WaitAsync(item.TimedOut.Task);
                Assert.Equal("again", peer.NextLine().Line);
                await WaitAsync(item.Acked.Task);
                // Both counts are checked with at least 2, so extra reconnects still pass. Starts
                // rises because every new connection runs StartAsync again.
                Assert.True(peer.Sessions >= 2, "The driver did not reconnect.");
                Assert.True(driver.Starts >= 2);
            });
        }

        [Fact]
        public async Task A_late_acknowledgement_of_an_earlier_item_does_not_release_the_current_one()
        {
            using var peer = new LinePeer();
            // No replies at all, so acknowledgements come only from calling OnAckAsync directly.
            peer.Reply = line => null;
            await TestTcpDriver.RunAsync(peer, async driver =>
            {
                // "first" times out after 200 and resumes, so "second" goes out while "first"
                // could still be acknowledged late. The 5000 timeout on "second" keeps it in
                // flight for the rest of the test.
                var first = new TestItem("first", 200) { ResumeOnTimeout = true };
                var second = new TestItem("second", 5000);
                driver.Enqueue(first);
                driver.Enqueue(second);
                // Waits until both lines have reached the peer before the late acknowledgement is
                // sent.
                peer.NextLine();
                peer.NextLine();

                // Acknowledging the first item now must not end the wait for the second.
                await first.OnAckAsync();
                // The driver still reports "second" as the item sent last, so the late
                // acknowledgement of "first" left it awaited.
                Assert.Same(second, await driver.GetLastPacketAsync());
                var third = new TestItem("third");
                driver.Enqueue(third);
                // "third" must stay queued for 500 ms and leave only after "second" itself is
                // acknowledged.
                Assert.False(peer.Lines.TryTake(out _, 500), "The third item left before the second was acknowledged.");
                await second.OnAckAsync();
                Assert.Equal("third", peer.NextLine().Line);
            });
        }
    }
}
