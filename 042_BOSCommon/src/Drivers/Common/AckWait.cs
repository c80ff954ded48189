using System.Threading;
using System.Threading.Tasks;

namespace BOSCommon.Drivers.Common
{
    /// <summary>What ends or changes the wait for a sent item's reply.</summary>
    internal enum AckSignal
    {
        /// <summary>The item was acknowledged (OnAckAsync).</summary>
        Acked,
        /// <summary>The queue is to go on (ResumeAsync).</summary>
        Resumed,
        /// <summary>The item is to be written again (ResendAsync).</summary>
        Resend,
        /// <summary>The connection closed.</summary>
        Closed,
    }

    /// <summary>
    /// The driver's wait for the reply to the item it sent last: signals from the receive side,
    /// and a timeout that StopTimer suspends until the next signal.
    /// </summary>
    internal sealed class AckWait
    {
        private readonly object mLock = new object();
        private TaskCompletionSource<AckSignal> mSignal = NewSignal();
        private CancellationTokenSource mTimer = new CancellationTokenSource();
        private bool mTimerStopped;
        private AckSignal? mLater;

        public AckWait(QueueItem item)
        {
            Item = item;
        }

        public QueueItem Item { get; }

        public void Signal(AckSignal signal)
        {
            lock (mLock)
            {
                // An answer that comes before the waiter took the acknowledgement follows it.
                if (!mSignal.TrySetResult(signal) && signal != AckSignal.Acked && mSignal.Task.Result == AckSignal.Acked)
                {
                    mLater = signal;
                }
            }
        }

        /// <summary>Suspends the timeout until the next signal.</summary>
        public void StopTimer()
        {
            lock (mLock)
            {
                mTimerStopped = true;
                mTimer.Cancel();
            }
        }

        /// <summary>Takes a signal given while nobody waited; null when there is none.</summary>
        public AckSignal? TakePending()
        {
            lock (mLock)
            {
                if (!mSignal.Task.IsCompleted)
                {
                    return null;
                }

                var signal = mSignal.Task.Result;
                mSignal = NewSignal();
                if (mLater != null)
                {
                    mSignal.TrySetResult(mLater.Value);
                    mLater = null;
                }

                return signal;
            }
        }

        /// <summary>
        /// Waits for the next signal; null when <paramref name="timeoutMs"/> passed first.
        /// Each call starts the timeout anew.
        /// </summary>
        public async Task<AckSignal?> WaitAsync(double timeoutMs, CancellationToken ct)
        {
            Task<AckSignal> signal;
            CancellationTokenSource timer;
            lock (mLock)
            {
                signal = mSignal.Task;
                if (mTimer.IsCancellationRequested)
                {
                    mTimer = new CancellationTokenSource();
                }

                mTimerStopped = false;
                timer = mTimer;
            }

            using var linked = CancellationTokenSource.CreateLinkedTokenSource(ct, timer.Token);
            var delay = Task.Delay(System.TimeSpan.FromMilliseconds(timeoutMs), linked.Token);
            while (true)
            {
                await Task.WhenAny(signal, delay);
                if (signal.IsCompleted)
                {
                    return TakePending();
                }

                if (ct.IsCancellationRequested)
                {
                    return AckSignal.Closed;
                }

                bool stopped;
                lock (mLock)
                {
                    stopped = mTimerStopped;
                }

                if (!stopped)
                {
                    return null;
                }

                // StopTimer: wait for a signal only.
                delay = Task.Delay(Timeout.Infinite, ct);
            }
        }

        private static TaskCompletionSource<AckSignal> NewSignal()
        {
            return new TaskCompletionSource<AckSignal>(TaskCreationOptions.RunContinuationsAsynchronously);
        }
    }
}
