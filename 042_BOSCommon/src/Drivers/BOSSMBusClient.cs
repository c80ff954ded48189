using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Drivers.Common;
using BOSCommon.Drivers.SendQueue;
using BOSCommon.Node.Common;

namespace BOSCommon.Drivers
{
    /// <summary>
    /// SMBus (I2C) driver for Linux: opens the bus device file (e.g. /dev/i2c-1), selects the slave
    /// address and writes each queued item as a bus frame to the interface's command register
    /// (an LW14 DALI interface: register 0 status, register 1 command and reply). Items that
    /// require a response wait for the bus to go idle and read the reply byte when a valid one came.
    /// A Unix socket at the bus path stands in for the bus (stubs/LW14): it takes the same writes
    /// and reads, with no slave address to select.
    /// </summary>
    public abstract class BOSSMBusClient : DriverBase
    {
        private const int OpenReadWrite = 2;
        private const uint I2CSlave = 0x0703;
        private const int NoDeviceOrAddress = 6;
        private const byte StatusRegister = 0x00;
        private const byte CommandRegister = 0x01;
        private const byte StatusOneByteReceived = 0x01;
        private const byte StatusReplyTimeframe = 0x04;
        private const byte StatusValidReply = 0x08;
        private const byte StatusBusy = 0x40;
        private const int StatusPolls = 100;
        private readonly string mBusFileName;
        private readonly int mAddress;
        private int mFile = -1;

        protected BOSSMBusClient(NodeBase device, string busFileName, int addressI2C)
            : base(device)
        {
            mBusFileName = busFileName;
            mAddress = addressI2C;
        }

        protected override Task OpenAsync(CancellationToken ct)
        {
            var file = open(mBusFileName, OpenReadWrite);
            // open() refuses a Unix socket with ENXIO: the stand-in bus, which needs no slave address.
            if (file < 0 && Marshal.GetLastWin32Error() == NoDeviceOrAddress && (file = ConnectSocket(mBusFileName)) >= 0)
            {
                mFile = file;
                return Task.CompletedTask;
            }

            if (file < 0)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error(), "Cannot open " + mBusFileName + ".");
            }

            if (ioctl(file, I2CSlave, mAddress) < 0)
            {
                var error = Marshal.GetLastWin32Error();
                close(file);
                throw new Win32Exception(error, "Cannot select I2C address " + mAddress + ".");
            }

            mFile = file;
            return Task.CompletedTask;
        }

        protected override Task CloseAsync()
        {
            if (mFile >= 0)
            {
                close(mFile);
                mFile = -1;
            }

            return Task.CompletedTask;
        }

        protected override async Task WriteItemAsync(QueueItem data, CancellationToken ct)
        {
            if (mFile < 0)
            {
                throw new InvalidOperationException("Bus not open.");
            }

            await WaitStatusAsync(StatusBusy, ct);
            var bytes = data.Data ?? Array.Empty<byte>();
            var frame = new byte[bytes.Length + 1];
            frame[0] = CommandRegister;
            bytes.CopyTo(frame, 1);
            Write(frame);

            if (data is SMBusQueueItem { RequireResponse: true } item)
            {
                // The reply comes within the reply timeframe after the frame has gone out; a lamp
                // that does not answer leaves Response at 0.
                var status = await WaitStatusAsync(StatusBusy | StatusReplyTimeframe, ct);
                if ((status & (StatusOneByteReceived | StatusValidReply)) == (StatusOneByteReceived | StatusValidReply))
                {
                    item.Response = ReadRegister(CommandRegister);
                }
            }
        }

        /// <summary>Reads the status register until none of <paramref name="bits"/> is set.</summary>
        private async Task<byte> WaitStatusAsync(byte bits, CancellationToken ct)
        {
            for (var i = 0; ; i++)
            {
                var status = ReadRegister(StatusRegister);
                if ((status & bits) == 0)
                {
                    return status;
                }

                if (i == StatusPolls)
                {
                    throw new TimeoutException("I2C device stays busy (status " + status + ").");
                }

                await Task.Delay(2, ct);
            }
        }

        private byte ReadRegister(byte register)
        {
            Write(new[] { register });
            var buffer = new byte[1];
            if ((long)read(mFile, buffer, (IntPtr)1) != 1)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error(), "I2C read failed.");
            }

            return buffer[0];
        }

        private void Write(byte[] bytes)
        {
            if ((long)write(mFile, bytes, (IntPtr)bytes.Length) != bytes.Length)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error(), "I2C write failed.");
            }
        }

        private static int ConnectSocket(string path)
        {
            // struct sockaddr_un: family AF_UNIX (1), then the path, NUL-terminated.
            var address = new byte[110];
            address[0] = 1;
            var name = System.Text.Encoding.UTF8.GetBytes(path);
            Array.Copy(name, 0, address, 2, Math.Min(name.Length, 107));
            var file = socket(1, 5, 0);
            if (file >= 0 && connect(file, address, address.Length) < 0)
            {
                close(file);
                return -1;
            }

            return file;
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int open(string path, int flags);

        [DllImport("libc", SetLastError = true)]
        private static extern int close(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern int ioctl(int fd, uint request, int argument);

        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);

        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);

        [DllImport("libc", SetLastError = true)]
        private static extern int socket(int domain, int type, int protocol);

        [DllImport("libc", SetLastError = true)]
        private static extern int connect(int fd, byte[] address, int length);
    }
}
