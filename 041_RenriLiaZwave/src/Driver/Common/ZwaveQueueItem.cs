using BOSCommon.Drivers.Common;
using RenriLia.Zwave.Common;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace RenriLia.Zwave.Driver.Common
{
    /// <summary>
    /// Queued serial request that tracks callback matching and retry counts for NAK and CAN.
    /// </summary>
    public abstract class ZwaveQueueItem : QueueItemAckQuery
    {
        #region Properties

        public abstract byte Command { get; }

        public IZwaveDriver ZwaveDriver => (IZwaveDriver)Driver;

        public override double AckTimeout => 1600;

        public override double ResponseTimeout => 5000;

        #endregion Properties

        #region Variables

        // The ZWave protocol is broken, ACKs can be missed
        //  so we try to detect missing ACKs or other problems and resend a couple of times

        public object Value;
        public bool HasCallBack;
        public byte CallbackByte;
        public int RetryCountNoAck;
        public int RetryCountCan;
        private System.Threading.CancellationTokenSource mStatusWait;

        #endregion Variables

        #region Constructors

        internal ZwaveQueueItem()
        {
            Name = this.GetType().Name;
        }

        #endregion Constructors

        #region Methods

        public async Task OnNackAsync()
        {
            StopTimer();
            await StartResendAsync(NifType.NACK);
        }

        public async Task OnCanAsync()
        {
            StopTimer();
            await StartResendAsync(NifType.CAN);
        }

        private async Task StartResendAsync(NifType reason)
        {
            // Gives up after 3 NAK retries or 10 CAN retries; the two counters are kept apart.
            if (RetryCountNoAck >= 3 || RetryCountCan >= 10)
            {
                // We tried our best to deliver the message, but it just didn't work out...
                Driver.NodeObject.WriteDebug(BOSCommon.Log.Data.DebugLogSourceType.Trace, "Dropped message: " + Name, Data, DebugType.DataOut);
                await ResumeAsync(); // pop this message from the queue
            }
            else
            {
                int resendDelay = 100;

                if (reason == NifType.NACK)
                {
                    RetryCountNoAck++;
                    // NAK waits grow by a second per try: 1100, 2100, 3100 ms.
                    resendDelay += RetryCountNoAck * 1000;
                }
                else if (reason == NifType.CAN)
                {
                    RetryCountCan++;
                    // CAN waits grow by 200 ms per try: 300, 500 ms and so on.
                    resendDelay += RetryCountCan * 200;
                }

                await ResendAsync(resendDelay);
            }
        }

        public async Task OnReceiveAsync(byte[] data)
        {
            if (data[3] != Command)
            {
                return;
            }

            if (HasCallBack)
            {
                // With a callback, only a request-type frame whose byte 4 carries this item's
                // callback id completes it.
                if (data[2] == (byte)CommandType.Request && data[4] == CallbackByte)
                {
                    await CheckResponseAsync(data);
                }
            }
            else
            {
                await CheckResponseAsync(data);
            }
        }

        public virtual async Task CheckResponseAsync(byte[] data)
        {
            await ResumeAsync();
        }

        /// <summary>Writes the item again after <paramref name="delay"/> milliseconds.</summary>
        public Task ResendAsync(int delay)
        {
            Task.Delay(delay).ContinueWith(_ => ResendAsync());
            return Task.CompletedTask;
        }

        /// <summary>
        /// Waits <paramref name="milliseconds"/> more for the report the item asked for; without it
        /// the response times out and the queue goes on.
        /// </summary>
        public void WaitForStatus(int milliseconds)
        {
            StopTimer();
            var wait = mStatusWait = new System.Threading.CancellationTokenSource();
            Task.Delay(milliseconds, wait.Token).ContinueWith(async t =>
            {
                if (!t.IsCanceled)
                {
                    await OnResponseTimeoutAsync();
                    await base.ResumeAsync();
                }
            });
        }

        /// <summary>The item is answered: the queue goes on (and a wait for its report ends).</summary>
        public new Task ResumeAsync()
        {
            mStatusWait?.Cancel();
            return base.ResumeAsync();
        }

        public byte[] CreateRequestBytes(byte command, byte[] data = null, byte callback = 0)
        {
            // A callback of 0 means no callback, so 0 can never be used as a callback id.
            if (callback != 0)
            {
                HasCallBack = true;
                CallbackByte = callback;
            }
            return CreateBytes(ZwaveDriver, command, data, callback);
        }

        /// <summary>
        /// Frame is SOF, length, type 0, command, data, callback if non-zero, checksum; e.g. 2 data
        /// bytes with a callback give 8 bytes and length 6.
        /// </summary>
        public static byte[] CreateBytes(IZwaveDriver driver, byte command, byte[] data = null, byte callback = 0)
        {
            // total size is +5 refer to Serial API Guide Document.
            int dataLen = 5;

            if (callback != 0)
            {
                dataLen++;
            }

            if (data != null)
            {
                dataLen += data.Length;
            }

            // Total packet lenght minus 2 = total packet len + sof + len + type + checksum
            int lenTotal = dataLen - 2;

            byte[] bytes = new byte[dataLen];
            bytes[0] = 0x01;	// SOF
            bytes[1] = (byte)lenTotal;
            bytes[2] = 0; // Request-code: 0x00
            bytes[3] = command;
            int cnt = 4;

            if (data != null)
            {
                foreach (byte b in data)
                {
                    bytes[cnt] = b;
                    cnt++;
                }
            }

            if (callback != 0)
            {
                bytes[cnt] = callback;
                cnt++;
            }

            // Calculate Checksum
            bytes[cnt] = GenerateChecksum(bytes, cnt);
            return bytes;
        }

        /// <summary>
        /// XORs bytes from index 1 up to len-1 and inverts, which equals 0xFF XOR over length, type
        /// and payload.
        /// </summary>
        public static byte GenerateChecksum(byte[] data, int len)
        {
            int cnt = 1;
            byte chksum = data[cnt];

            for (int i = (cnt + 1); i < (len); ++i)
            {
                chksum = (byte)(chksum ^ data[i]);
            }
            chksum = (byte)~(chksum);
            return chksum;
        }

        public virtual bool StatusResponse(ZwaveStatus status) { return false; }

        /// <summary>Ends what the item started on the controller (a mode); nothing by default.</summary>
        public virtual void Stop()
        {
        }

        #endregion Methods
    }
}
