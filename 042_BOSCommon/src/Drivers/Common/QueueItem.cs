using System.Threading.Tasks;

namespace BOSCommon.Drivers.Common
{
    /// <summary>
    /// One message in a driver's send queue. The driver writes <see cref="Data"/> and then calls
    /// <see cref="OnSentAsync"/>; the next item follows at once (see <see cref="QueueItemAck"/> for
    /// items that wait for a reply).
    /// </summary>
    public class QueueItem
    {
        /// <summary>Shown in the debug log next to the bytes.</summary>
        public string Name { get; set; }

        /// <summary>Bytes written to the device.</summary>
        public byte[] Data { get; set; }

        /// <summary>The driver whose queue holds the item; set when it is enqueued.</summary>
        public DriverBase Driver { get; internal set; }

        /// <summary>True for items queued by EnqueueRead or GetReadItems (cyclical reading).</summary>
        internal bool IsRead { get; set; }

        public QueueItem()
        {
        }

        public QueueItem(string name, byte[] data)
        {
            Name = name;
            Data = data;
        }

        /// <summary>
        /// Called after the bytes have been written.
        /// </summary>
        public virtual Task OnSentAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Lets the queue go on without waiting any longer for this item's reply.
        /// </summary>
        public Task ResumeAsync()
        {
            Driver?.Signal(this, AckSignal.Resumed);
            return Task.CompletedTask;
        }

        public override string ToString()
        {
            return Name ?? GetType().Name;
        }
    }
}
