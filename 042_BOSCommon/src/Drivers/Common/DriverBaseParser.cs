using System;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Log.Data;
using BOSCommon.Node.Common;

namespace BOSCommon.Drivers.Common
{
    /// <summary>
    /// Driver over a byte stream (TCP, serial port, websocket): received bytes go through
    /// <see cref="Parser"/>, which hands whole commands to <see cref="OnReceiveAsync"/>; without a
    /// parser every received chunk is handed on as it is.
    /// </summary>
    public abstract class DriverBaseParser : DriverBase
    {
        private readonly SemaphoreSlim mReceiveLock = new(1, 1);

        protected DriverBaseParser(NodeBase device)
            : base(device)
        {
        }

        /// <summary>Cuts the received stream into commands; null passes chunks through.</summary>
        public ParserBase Parser { get; set; }

        /// <summary>Called with each received command (or chunk when no parser is set).</summary>
        public virtual Task OnReceiveAsync(byte[] data)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Writes bytes at once, outside the queue.
        /// </summary>
        public async Task WriteAsync(string name, byte[] data)
        {
            WriteDebug(DebugLogSourceType.Driver, "Send " + name, FormatBytes(data));
            await WriteBytesAsync(data, CancellationToken.None);
        }

        /// <summary>Writes bytes to the transport.</summary>
        protected abstract Task WriteBytesAsync(byte[] data, CancellationToken ct);

        protected override Task WriteItemAsync(QueueItem data, CancellationToken ct)
        {
            return data.Data == null || data.Data.Length == 0 ? Task.CompletedTask : WriteBytesAsync(data.Data, ct);
        }

        /// <summary>
        /// Hands received bytes to the parser, one chunk at a time.
        /// </summary>
        protected async Task ProcessReceivedAsync(byte[] buffer, int length)
        {
            await mReceiveLock.WaitAsync();
            try
            {
                var chunk = new byte[length];
                Array.Copy(buffer, chunk, length);
                WriteDebug(DebugLogSourceType.Driver, "Receive", FormatBytes(chunk));

                if (Parser == null)
                {
                    await OnReceiveAsync(chunk);
                }
                else
                {
                    await Parser.ParseAsync(this, chunk, length);
                }
            }
            catch (Exception ex)
            {
                WriteDebug(DebugLogSourceType.Error, "Receive", ex.ToString());
            }
            finally
            {
                mReceiveLock.Release();
            }
        }
    }
}
