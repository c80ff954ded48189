using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Log.Data;
using BOSCommon.Node.Common;

namespace BOSCommon.Drivers.Common
{
    /// <summary>
    /// Base of every device driver: one connection session (open the transport, <see cref="StartAsync"/>,
    /// send the queue; <see cref="StopAsync"/>, close), a send queue in which a <see cref="QueueItemAck"/>
    /// holds the next item until it is acknowledged or times out, cyclical reading, and reconnecting
    /// after a delay when the connection fails.
    /// </summary>
    public abstract class DriverBase : IDriver
    {
        private readonly LinkedList<QueueItem> mQueue = new();
        private readonly LinkedList<QueueItem> mReadQueue = new();
        private readonly SemaphoreSlim mSignal = new(0);
        private readonly SemaphoreSlim mSessionLock = new(1, 1);
        private readonly object mLock = new();
        private CancellationTokenSource mSessionCancel;
        private Task mWorker;
        private Timer mReconnectTimer;
        private QueueItem mLastPacket;
        private AckWait mAckWait;
        private bool mWanted;
        private bool mStarted;
        private bool mConnected;
        private volatile bool mClosing;

        protected DriverBase(NodeBase device)
        {
            NodeObject = device;
        }

        #region Properties

        /// <summary>The node the driver works for.</summary>
        public NodeBase NodeObject { get; }

        /// <summary>The node the driver works for, when it is a device node.</summary>
        public NodeBaseDevice Device => NodeObject as NodeBaseDevice;

        /// <summary>How sent and received bytes are shown in the debug log.</summary>
        public virtual DebugType DebugEncoding => DebugType.Hex;

        /// <summary>Milliseconds to wait after each write before the next item goes out.</summary>
        public virtual int WriteDelay => 0;

        /// <summary>Milliseconds between two read items, and between two cycles of <see cref="GetReadItems"/>.</summary>
        public virtual int ReadDelay => 0;

        /// <summary>When true, <see cref="GetReadItems"/> is queued again each time the read queue runs empty.</summary>
        public virtual bool CyclicalRead => false;

        /// <summary>When true, read items wait until the write queue is empty and no reply is pending.</summary>
        protected virtual bool OneSenderAtATime => false;

        /// <summary>Milliseconds before a failed connection attempt is tried again.</summary>
        protected virtual int ReconnectDelay => 5000;

        /// <summary>True while <see cref="DisconnectAsync"/> runs.</summary>
        public bool Disconnecting { get; private set; }

        /// <summary>True once <see cref="ConnectionEstablished"/> was called, until the connection drops.</summary>
        public bool Connected => mConnected;

        /// <summary>True while a session is open (transport open and <see cref="StartAsync"/> done).</summary>
        public bool IsOpen => mStarted;

        #endregion

        #region Session

        /// <summary>Runs once the transport is open; sets up the protocol.</summary>
        public virtual Task StartAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>Runs before the transport is closed.</summary>
        public virtual Task StopAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>Opens the transport (socket, serial port...).</summary>
        protected virtual Task OpenAsync(CancellationToken ct)
        {
            return Task.CompletedTask;
        }

        /// <summary>Runs after <see cref="StartAsync"/>; starts receiving.</summary>
        protected virtual void OnSessionStarted(CancellationToken ct)
        {
        }

        /// <summary>Closes the transport.</summary>
        protected virtual Task CloseAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>Writes one queued item to the transport.</summary>
        protected virtual Task WriteItemAsync(QueueItem data, CancellationToken ct)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Opens the connection. A failure is logged and retried after <see cref="ReconnectDelay"/>
        /// until <see cref="DisconnectAsync"/> is called.
        /// </summary>
        public virtual async Task ConnectAsync()
        {
            mWanted = true;
            await OpenSessionAsync();
        }

        /// <summary>
        /// Closes the connection, stops reconnecting and empties the queue.
        /// </summary>
        public virtual async Task DisconnectAsync()
        {
            mWanted = false;
            Disconnecting = true;
            try
            {
                StopReconnectTimer();
                await CloseSessionAsync();
                lock (mLock)
                {
                    mQueue.Clear();
                    mReadQueue.Clear();
                    mLastPacket = null;
                }

                ConnectionDropped();
            }
            finally
            {
                Disconnecting = false;
            }
        }

        /// <summary>
        /// Drops the connection and opens it again after <paramref name="delayMs"/> milliseconds;
        /// queued items stay queued. Returns at once.
        /// </summary>
        public void Reconnect(string reason, int delayMs)
        {
            WriteDebug(DebugLogSourceType.Driver, "Reconnect", reason);
            mClosing = true;
            Task.Run(async () =>
            {
                await CloseSessionAsync();
                ConnectionDropped();
                ScheduleReconnect(delayMs);
            });
        }

        /// <summary>
        /// The device answers: marks the device node connected.
        /// </summary>
        public virtual void ConnectionEstablished()
        {
            mConnected = true;
            (NodeObject as NodeBaseDevice)?.ConnectionEstablished();
        }

        /// <summary>
        /// The connection is gone: marks the device node disconnected.
        /// </summary>
        public virtual void ConnectionDropped()
        {
            mConnected = false;
            (NodeObject as NodeBaseDevice)?.ConnectionDropped();
        }

        private async Task OpenSessionAsync()
        {
            await mSessionLock.WaitAsync();
            try
            {
                if (!mWanted || mStarted)
                {
                    return;
                }

                mClosing = false;
                var cancel = new CancellationTokenSource();
                try
                {
                    await OpenAsync(cancel.Token);
                    await StartAsync();
                }
                catch (Exception ex)
                {
                    WriteDebug(DebugLogSourceType.Error, "Connect", ex.Message);
                    cancel.Cancel();
                    await SafeCloseAsync();
                    ScheduleReconnect(ReconnectDelay);
                    return;
                }

                mSessionCancel = cancel;
                mStarted = true;
                OnSessionStarted(cancel.Token);
                mWorker = Task.Run(() => RunQueueAsync(cancel.Token));
            }
            finally
            {
                mSessionLock.Release();
            }
        }

        private async Task CloseSessionAsync()
        {
            await mSessionLock.WaitAsync();
            try
            {
                if (!mStarted)
                {
                    return;
                }

                mStarted = false;
                mSessionCancel?.Cancel();
                mAckWait?.Signal(AckSignal.Closed);
                mSignal.Release();

                var worker = mWorker;
                if (worker != null && !worker.IsCompleted)
                {
                    await Task.WhenAny(worker, Task.Delay(5000));
                }

                mWorker = null;
                try
                {
                    await StopAsync();
                }
                catch (Exception ex)
                {
                    WriteDebug(DebugLogSourceType.Error, "Stop", ex.Message);
                }

                await SafeCloseAsync();
            }
            finally
            {
                mSessionLock.Release();
            }
        }

        private async Task SafeCloseAsync()
        {
            try
            {
                await CloseAsync();
            }
            catch (Exception ex)
            {
                WriteDebug(DebugLogSourceType.Error, "Close", ex.Message);
            }
        }

        private void ScheduleReconnect(int delayMs)
        {
            if (!mWanted)
            {
                return;
            }

            lock (mLock)
            {
                mReconnectTimer?.Dispose();
                mReconnectTimer = new Timer(_ => OpenSessionAsync(), null, Math.Max(0, delayMs), Timeout.Infinite);
            }
        }

        private void StopReconnectTimer()
        {
            lock (mLock)
            {
                mReconnectTimer?.Dispose();
                mReconnectTimer = null;
            }
        }

        #endregion

        #region Queue

        /// <summary>
        /// Queues an item for sending; items go out in order, one at a time.
        /// </summary>
        public void Enqueue(QueueItem item)
        {
            item.Driver = this;
            lock (mLock)
            {
                mQueue.AddLast(item);
            }

            mSignal.Release();
        }

        /// <summary>
        /// Queues a read item; read items go out only when no write item is waiting.
        /// </summary>
        public void EnqueueRead(QueueItem item)
        {
            item.Driver = this;
            item.IsRead = true;
            lock (mLock)
            {
                mReadQueue.AddLast(item);
            }

            mSignal.Release();
        }

        /// <summary>
        /// Items queued for each cycle of cyclical reading (see <see cref="CyclicalRead"/>).
        /// </summary>
        public virtual List<QueueItem> GetReadItems()
        {
            return new List<QueueItem>();
        }

        /// <summary>
        /// The item sent last (the one a reply belongs to), or null.
        /// </summary>
        public Task<QueueItem> GetLastPacketAsync()
        {
            lock (mLock)
            {
                return Task.FromResult(mLastPacket);
            }
        }

        /// <summary>
        /// Stops waiting for the pending acknowledgement; the next item goes out.
        /// </summary>
        public Task ResumeAsync()
        {
            lock (mLock)
            {
                mAckWait?.Signal(AckSignal.Resumed);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Completes when the write queue is empty and no acknowledgement is pending.
        /// </summary>
        public async Task WaitQueueEmptyAsync(CancellationToken cancelToken)
        {
            while (true)
            {
                lock (mLock)
                {
                    if (mQueue.Count == 0 && mAckWait == null)
                    {
                        return;
                    }
                }

                await Task.Delay(20, cancelToken);
            }
        }

        /// <summary>Signals the wait for <paramref name="item"/>, if it is the one awaited.</summary>
        internal void Signal(QueueItem item, AckSignal signal)
        {
            lock (mLock)
            {
                if (mAckWait != null && ReferenceEquals(mAckWait.Item, item))
                {
                    mAckWait.Signal(signal);
                }
            }
        }

        /// <summary>Suspends the reply timeout of <paramref name="item"/>, if it is the one awaited.</summary>
        internal void StopTimer(QueueItem item)
        {
            lock (mLock)
            {
                if (mAckWait != null && ReferenceEquals(mAckWait.Item, item))
                {
                    mAckWait.StopTimer();
                }
            }
        }

        /// <summary>Puts <paramref name="item"/> back at the head of the queue.</summary>
        internal void Requeue(QueueItem item)
        {
            lock (mLock)
            {
                (item.IsRead ? mReadQueue : mQueue).AddFirst(item);
            }

            mSignal.Release();
        }

        private QueueItem TakeNext()
        {
            lock (mLock)
            {
                if (mQueue.Count > 0)
                {
                    var item = mQueue.First.Value;
                    mQueue.RemoveFirst();
                    return item;
                }

                if (mReadQueue.Count == 0 && CyclicalRead)
                {
                    return null;
                }

                if (mReadQueue.Count > 0)
                {
                    var item = mReadQueue.First.Value;
                    mReadQueue.RemoveFirst();
                    return item;
                }

                return null;
            }
        }

        private async Task RunQueueAsync(CancellationToken ct)
        {
            var lastCycle = DateTime.MinValue;
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    if (mClosing)
                    {
                        // A reconnect is under way: nothing more goes out on this connection.
                        await Task.Delay(Timeout.Infinite, ct);
                    }

                    var item = TakeNext();
                    if (item == null)
                    {
                        if (CyclicalRead && DateTime.UtcNow - lastCycle >= TimeSpan.FromMilliseconds(ReadDelay))
                        {
                            lastCycle = DateTime.UtcNow;
                            var readItems = GetReadItems() ?? new List<QueueItem>();
                            foreach (var readItem in readItems)
                            {
                                EnqueueRead(readItem);
                            }

                            if (readItems.Count > 0)
                            {
                                continue;
                            }
                        }

                        await mSignal.WaitAsync(CyclicalRead ? Math.Max(ReadDelay, 50) : Timeout.Infinite, ct);
                        continue;
                    }

                    await SendItemAsync(item, ct);

                    var delay = item.IsRead ? Math.Max(ReadDelay, WriteDelay) : WriteDelay;
                    if (delay > 0)
                    {
                        await Task.Delay(delay, ct);
                    }
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    WriteDebug(DebugLogSourceType.Error, "Queue", ex.ToString());
                }
            }
        }

        private async Task SendItemAsync(QueueItem item, CancellationToken ct)
        {
            var ackItem = item as QueueItemAck;
            var wait = ackItem == null ? null : new AckWait(item);
            lock (mLock)
            {
                mLastPacket = item;
                mAckWait = wait;
            }

            try
            {
                await WriteOrRequeueAsync(item, ct);
                await item.OnSentAsync();
                if (wait != null)
                {
                    await WaitForReplyAsync(ackItem, wait, ct);
                }
            }
            finally
            {
                lock (mLock)
                {
                    if (ReferenceEquals(mAckWait, wait))
                    {
                        mAckWait = null;
                    }
                }
            }
        }

        private async Task WriteOrRequeueAsync(QueueItem item, CancellationToken ct)
        {
            try
            {
                ct.ThrowIfCancellationRequested();
                WriteDebug(DebugLogSourceType.Driver, "Send " + item, FormatBytes(item.Data));
                await WriteItemAsync(item, ct);
            }
            catch (Exception ex)
            {
                // The item goes out again on the next connection.
                Requeue(item);
                ct.ThrowIfCancellationRequested();
                WriteDebug(DebugLogSourceType.Error, "Send " + item, ex.Message);
                Reconnect("Write failed", 3000);
                await Task.Delay(Timeout.Infinite, ct);
            }
        }

        /// <summary>
        /// Holds the queue until the item is acknowledged (and, for a query, answered), resumed,
        /// or its timeout handler has run; a resend writes it again and waits anew.
        /// </summary>
        private async Task WaitForReplyAsync(QueueItemAck item, AckWait wait, CancellationToken ct)
        {
            var query = item as QueueItemAckQuery;
            var acked = false;
            while (true)
            {
                var signal = await wait.WaitAsync(acked ? query.ResponseTimeout : item.AckTimeout, ct);
                if (signal == null)
                {
                    WriteDebug(DebugLogSourceType.Driver, (acked ? "NoResponse " : "NoAck ") + item);
                    if (acked)
                    {
                        await query.OnResponseTimeoutAsync();
                    }
                    else
                    {
                        await item.OnAckTimeoutAsync();
                    }

                    // The handler may have asked for a resend; anything else lets the queue go on.
                    signal = wait.TakePending();
                    if (signal != AckSignal.Resend)
                    {
                        return;
                    }
                }

                switch (signal)
                {
                    case AckSignal.Acked when query != null && !acked:
                        acked = true;
                        continue;
                    case AckSignal.Resend:
                        acked = false;
                        await WriteOrRequeueAsync(item, ct);
                        continue;
                    case AckSignal.Closed:
                        // The connection closed while the reply was awaited: send the item again on
                        // the next connection (a limited number of times).
                        if (!acked && item.Requeues < QueueItemAck.MaxRequeues)
                        {
                            item.Requeues++;
                            Requeue(item);
                        }

                        ct.ThrowIfCancellationRequested();
                        return;
                    default:
                        return;
                }
            }
        }

        #endregion

        #region Logging

        /// <summary>Writes a line to the device node's debug log.</summary>
        public void WriteDebug(DebugLogSourceType type, string text, string data = "")
        {
            try
            {
                NodeObject?.WriteDebug(type, string.IsNullOrEmpty(data) ? text : text + ": " + data);
            }
            catch (Exception)
            {
                // The debug log must never break the driver.
            }
        }

        /// <summary>Writes bytes to the device node's debug log in <see cref="DebugEncoding"/>.</summary>
        public void WriteDebug(DebugLogSourceType type, string text, byte[] data)
        {
            WriteDebug(type, text, FormatBytes(data));
        }

        /// <summary>Writes an error line to the device node's debug log.</summary>
        public void WriteError(string text)
        {
            WriteDebug(DebugLogSourceType.Error, text);
        }

        /// <summary>Bytes as the debug log shows them.</summary>
        public string FormatBytes(byte[] data)
        {
            if (data == null)
            {
                return "";
            }

            return DebugEncoding switch
            {
                DebugType.Ascii => Encoding.ASCII.GetString(data),
                DebugType.Text => Encoding.UTF8.GetString(data),
                _ => BitConverter.ToString(data),
            };
        }

        #endregion
    }
}
