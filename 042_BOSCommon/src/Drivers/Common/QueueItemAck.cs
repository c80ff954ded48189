using System.Threading.Tasks;

namespace BOSCommon.Drivers.Common
{
    /// <summary>
    /// A queued message that holds the queue until the device answers: the driver's receive code
    /// calls <see cref="OnAckAsync"/>, or after <see cref="AckTimeout"/> milliseconds
    /// <see cref="OnAckTimeoutAsync"/> runs.
    /// </summary>
    public class QueueItemAck : QueueItem
    {
        /// <summary>How often an unanswered item is put back before it is dropped.</summary>
        internal const int MaxRequeues = 3;

        /// <summary>Milliseconds to wait for the acknowledgement.</summary>
        public virtual double AckTimeout => 5000;

        /// <summary>How often this item has been put back after a timeout.</summary>
        public int Requeues { get; internal set; }

        public QueueItemAck()
        {
        }

        public QueueItemAck(string name, byte[] data)
            : base(name, data)
        {
        }

        /// <summary>
        /// The reply has arrived: the queue sends the next item.
        /// </summary>
        public virtual Task OnAckAsync()
        {
            Driver?.Signal(this, AckSignal.Acked);
            return Task.CompletedTask;
        }

        /// <summary>
        /// No reply in time: the item goes back to the head of the queue (at most three times) and
        /// the driver reconnects, so it is sent again on the fresh connection.
        /// </summary>
        public virtual Task OnAckTimeoutAsync()
        {
            if (Driver == null)
            {
                return Task.CompletedTask;
            }

            if (Requeues < MaxRequeues)
            {
                Requeues++;
                Driver.Requeue(this);
            }

            Driver.Reconnect("NoAck " + this, 3000);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Writes the item again and waits for its acknowledgement once more.
        /// </summary>
        public Task ResendAsync()
        {
            Driver?.Signal(this, AckSignal.Resend);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Suspends the reply timeout until the item is resumed, resent or acknowledged.
        /// </summary>
        protected void StopTimer()
        {
            Driver?.StopTimer(this);
        }
    }
}
