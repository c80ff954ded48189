using System.Threading.Tasks;

namespace BOSCommon.Drivers.Common
{
    /// <summary>
    /// A request whose acknowledgement is followed by an answer: once acknowledged, the queue waits
    /// up to <see cref="ResponseTimeout"/> milliseconds more for the answer, which the driver
    /// signals with ResumeAsync.
    /// </summary>
    public class QueueItemAckQuery : QueueItemAck
    {
        /// <summary>Milliseconds to wait for the answer after the acknowledgement.</summary>
        public virtual double ResponseTimeout => 3000;

        /// <summary>
        /// No answer in time: the queue goes on.
        /// </summary>
        public virtual Task OnResponseTimeoutAsync()
        {
            return Task.CompletedTask;
        }
    }
}
