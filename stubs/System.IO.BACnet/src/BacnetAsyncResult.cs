// Stands for the BACnet library's pending confirmed request: sent again after each timeout up to the client's
// retries; done by its acknowledgement (its service data, joined from the segments of a segmented one), or
// failed by an Error, Reject or Abort PDU, which Error then holds.
using System.Collections.Generic;
using System.Threading;

namespace System.IO.BACnet
{
    public class BacnetAsyncResult : IAsyncResult
    {
        private readonly ManualResetEvent mDone = new ManualResetEvent(false);
        private readonly byte[] mFrame;

        internal BacnetAsyncResult(BacnetClient client, BacnetAddress address, byte invokeId, byte[] frame)
        {
            Client = client;
            Address = address;
            InvokeId = invokeId;
            mFrame = frame;
        }

        public BacnetClient Client { get; }

        public BacnetAddress Address { get; }

        public byte InvokeId { get; }

        /// <summary>The device's Error, Reject or Abort reply, or null.</summary>
        public Exception Error { get; internal set; }

        /// <summary>The acknowledgement's service data (empty for a SimpleACK).</summary>
        public byte[] Result { get; private set; }

        internal List<byte> Segments { get; } = new List<byte>();

        internal byte NextSegment { get; set; }

        public object AsyncState => null;

        public WaitHandle AsyncWaitHandle => mDone;

        public bool CompletedSynchronously => false;

        public bool IsCompleted => mDone.WaitOne(0);

        internal void Send()
        {
            Client.Transport.Send(mFrame, mFrame.Length, Address);
        }

        internal void Complete(byte[] result, Exception error)
        {
            Result = result;
            Error = error;
            mDone.Set();
        }

        /// <summary>Waits for the reply, sending the request again after each timeout; the timeout's exception, or the device's error.</summary>
        internal Exception Wait()
        {
            for (int attempt = 1; !mDone.WaitOne(Client.Timeout); attempt++)
            {
                if (attempt >= Client.Retries)
                {
                    Client.Forget(this);
                    return new Exception("Wait Timeout");
                }

                Send();
            }

            Client.Forget(this);
            return Error;
        }
    }
}
