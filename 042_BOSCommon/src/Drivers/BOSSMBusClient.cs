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
    /// address and writes each queued item; items that require a response read one byte back.
    /// </summary>
    public abstract class BOSSMBusClient : DriverBase
    {
        private const int OpenReadWrite = 2;
        private const uint I2CSlave = 0x0703;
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

        protected override Task WriteItemAsync(QueueItem data, CancellationToken ct)
        {
            if (mFile < 0)
            {
                throw new InvalidOperationException("Bus not open.");
            }

            var bytes = data.Data ?? Array.Empty<byte>();
            if ((long)write(mFile, bytes, (IntPtr)bytes.Length) != bytes.Length)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error(), "I2C write failed.");
            }

            if (data is SMBusQueueItem { RequireResponse: true } item)
            {
                var buffer = new byte[1];
                item.Response = (long)read(mFile, buffer, (IntPtr)1) == 1 ? buffer[0] : -1;
            }

            return Task.CompletedTask;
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
    }
}
