/*
 * Sends emails, SMTP mails and push notifications one at a time through a single queue. Each
 * public method wraps its arguments in a MessageQueueObject and calls Write, which enqueues the
 * item and starts the background loop if none is running. The loop sends items in order against
 * the Messaging given at construction and ends when the queue is empty. mSenderTaskRunning,
 * guarded by mSenderLock, keeps at most one loop alive at a time.
 */
using System.Collections;
using System.Diagnostics;
using DorroFen.Drivers.Common;

namespace DorroFen.Drivers
{
    public class MessageSender(Messaging messaging)
    {
        private Messaging mMessaging = messaging;
        private readonly Queue mWriteQueue = Queue.Synchronized(new Queue());
        private bool mSenderTaskRunning;
        private readonly object mSenderLock = new object();

        public void SendEmail(string address, string subject, string message) => Write(new EmailQueueObject(address, subject, message));

        public void SendSMTP(string address, string subject, string message) => Write(new SMTPQueueObject(mMessaging, address, subject, message));
        
        public void SendAndroid(string user, string device, string address, string message, string? type = null) => Write(new AndroidQueueObject(user, device, address, message, type ));

        public void SendiOS(string user, string device, string address, string message, string? type = null) => Write(new IOSQueueObject(user, device, address, message, type ));

        private void Write(MessageQueueObject item)
        {
            lock (mSenderLock)
            {
                mWriteQueue?.Enqueue(item);
                if (!mSenderTaskRunning)
                {
                    mSenderTaskRunning = true;
                    // Not awaited, so Write does not wait for delivery. The loop starts on the
                    // calling thread while the lock is still held, which works because Monitor
                    // locks are reentrant for the same thread.
                    _ = DelayedWriterTaskAsync();
                }
            }
        }

        private async Task DelayedWriterTaskAsync()
        {
            // Items are sent one at a time, in the order they were queued. The flag is cleared
            // under the lock once the queue is empty, so the next Write call can start a new loop.
            while (true)
            {
                MessageQueueObject? item;
                lock (mSenderLock)
                {
                    if (!(mWriteQueue?.Count > 0))
                    {
                        mSenderTaskRunning = false;
                        return;
                    }
                    item = (MessageQueueObject?)mWriteQueue?.Dequeue();
                }
                // The send runs outside the lock so Write can keep queuing meanwhile. The returned
                // result is not inspected, and a thrown exception is traced before the loop moves
                // on to the next item.
                try
                {
                    await item.SendAsync(mMessaging.Host, mMessaging);
                }
                catch (Exception ex)
                {
                    Trace.TraceError("Message send failed: {0}", ex);
                }
            }
        }
    }
}
