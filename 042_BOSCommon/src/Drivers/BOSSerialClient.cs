/*
 * Runs a serial device for the driver base. OpenAsync opens the port, or a pseudo-terminal as a
 * plain file. OnSessionStarted starts a background thread that reads in a loop and feeds each
 * chunk to ProcessReceivedAsync. WriteBytesAsync sends through whichever of the two is open, and
 * CloseAsync releases both. mPort and mPty are the state these steps share, and only one of them
 * is set by an open. Read failures other than timeouts end the loop and ask for a reconnect after
 * ReconnectDelay, unless the session was cancelled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Drivers.Common;
using BOSCommon.Node.Common;

namespace BOSCommon.Drivers
{
    /// <summary>
    /// Serial port driver: opens the port with the given line settings, reads on its own thread and
    /// hands received bytes to the parser; a failing port is reopened after a delay.
    /// </summary>
    public abstract class BOSSerialClient : DriverBaseParser
    {
        private readonly string mPortName;
        private readonly int mBaudRate;
        private readonly int mDataBits;
        private readonly Parity mParity;
        private readonly StopBits mStopBits;
        private readonly Handshake mHandshake;
        private SerialPort mPort;
        private Stream mPty;

        protected BOSSerialClient(NodeBase device, string portName, int baudRate, int dataBits, Parity parity, StopBits stopBits, Handshake handshake)
            : base(device)
        {
            mPortName = portName;
            mBaudRate = baudRate;
            mDataBits = dataBits;
            mParity = parity;
            mStopBits = stopBits;
            mHandshake = handshake;
        }

        /// <summary>
        /// Shorthand for 8 data bits, no parity, one stop bit and no handshake.
        /// </summary>
        protected BOSSerialClient(NodeBase device, string portName, int baudRate)
            : this(device, portName, baudRate, 8, Parity.None, StopBits.One, Handshake.None)
        {
        }

        /// <summary>
        /// Names of the serial ports of this machine, sorted (e.g. COM1 on Windows, /dev/ttyUSB0 on Linux).
        /// </summary>
        public static List<string> GetPortNames()
        {
            try
            {
                // Distinct and an ordinal sort give a stable list. A failure to enumerate yields
                // an empty list instead of an exception.
                return SerialPort.GetPortNames().Distinct().OrderBy(x => x, StringComparer.Ordinal).ToList();
            }
            catch (Exception)
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// True when the port is one of GetPortNames or, on Linux, a device file that exists (a
        /// pseudo-terminal such as /dev/pts/3 is not listed).
        /// </summary>
        public static bool SerialPortExists(string portName)
        {
            // Listed names are matched case-insensitively, and any /dev/ path that exists as a
            // file also counts.
            return !string.IsNullOrWhiteSpace(portName) && (GetPortNames().Contains(portName, StringComparer.OrdinalIgnoreCase) || (portName.StartsWith("/dev/", StringComparison.Ordinal) && File.Exists(portName)));
        }

        protected override Task OpenAsync(CancellationToken ct)
        {
            if (string.IsNullOrWhiteSpace(mPortName))
            {
                throw new InvalidOperationException("No serial port set.");
            }

            // The 500 ms read timeout lets the receive loop wake up regularly to check
            // cancellation. Writes may block for up to 5 s.
            var port = new SerialPort(mPortName, mBaudRate, mParity, mDataBits, mStopBits)
            {
                Handshake = mHandshake,
                ReadTimeout = 500,
                WriteTimeout = 5000,
            };
            try
            {
                port.Open();
            }
            catch (IOException) when (mPortName.StartsWith("/dev/pts/"))
            {
                // Mono's SerialPort can't open a pseudo-terminal (a device stand-in) on newer kernels: use it as a file.
                port.Dispose();
                // A buffer size of 1 turns off FileStream buffering, so each read and write goes
                // straight to the device.
                mPty = new FileStream(mPortName, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
                return Task.CompletedTask;
            }

            mPort = port;
            return Task.CompletedTask;
        }

        protected override void OnSessionStarted(CancellationToken ct)
        {
            var port = mPort;
            // The read delegate is fixed here, so the thread keeps using the port or stream that
            // was open when the session started.
            Func<byte[], int> read = port != null ? buffer => port.Read(buffer, 0, buffer.Length) : mPty is Stream pty ? buffer => pty.Read(buffer, 0, buffer.Length) : null;
            // A background thread, so it does not keep the process alive on exit.
            var thread = new Thread(() => ReceiveLoop(read, ct)) { IsBackground = true, Name = "Serial " + mPortName };
            thread.Start();
        }

        protected override Task CloseAsync()
        {
            var port = mPort;
            // mPort is cleared before the port is closed, so a later write throws "Port not open."
            // rather than using the closing port.
            mPort = null;
            mPty?.Dispose();
            mPty = null;
            if (port != null)
            {
                if (port.IsOpen)
                {
                    port.Close();
                }

                port.Dispose();
            }

            return Task.CompletedTask;
        }

        protected override Task WriteBytesAsync(byte[] data, CancellationToken ct)
        {
            if (mPty != null)
            {
                mPty.Write(data, 0, data.Length);
                mPty.Flush();
                return Task.CompletedTask;
            }

            var port = mPort ?? throw new InvalidOperationException("Port not open.");
            port.Write(data, 0, data.Length);
            return Task.CompletedTask;
        }

        private void ReceiveLoop(Func<byte[], int> readPort, CancellationToken ct)
        {
            var buffer = new byte[4096];
            while (!ct.IsCancellationRequested)
            {
                int read;
                try
                {
                    read = readPort(buffer);
                }
                catch (TimeoutException)
                {
                    // A timeout only means no data arrived within 500 ms. The loop goes round and
                    // checks cancellation again.
                    continue;
                }
                catch (Exception ex) when (ex is IOException || ex is InvalidOperationException || ex is ObjectDisposedException)
                {
                    if (!ct.IsCancellationRequested)
                    {
                        // After asking for a reconnect, this thread ends.
                        Reconnect("Serial port " + mPortName + ": " + ex.Message, ReconnectDelay);
                    }

                    return;
                }

                if (read > 0)
                {
                    // Blocks until the parser is done with the chunk, because the next read reuses
                    // the same buffer.
                    ProcessReceivedAsync(buffer, read).GetAwaiter().GetResult();
                }
            }
        }
    }
}
