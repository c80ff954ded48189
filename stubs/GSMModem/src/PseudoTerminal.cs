// A Linux pseudo-terminal for serial device stand-ins (the GSM modem, the DSC IT100): its slave path
// is the "serial port" the driver opens; the stand-in reads and writes the master. Nothing leaves
// the machine.
using System;
using System.Runtime.InteropServices;

namespace StandIns
{
    internal sealed class PseudoTerminal : IDisposable
    {
        private const int ORdWr = 2;
        private const int ONoCtty = 0x100;

        private readonly int mMaster;
        private readonly int mSlave;

        public PseudoTerminal()
        {
            mMaster = posix_openpt(ORdWr | ONoCtty);
            if (mMaster < 0 || grantpt(mMaster) != 0 || unlockpt(mMaster) != 0)
            {
                throw new InvalidOperationException("No pseudo-terminal.");
            }

            SlavePath = Marshal.PtrToStringAnsi(ptsname(mMaster));

            // The stand-in holds the slave open itself (raw, no echo), so the master stays readable
            // while the driver reconnects.
            mSlave = open(SlavePath, ORdWr | ONoCtty);
            byte[] termios = new byte[256];
            tcgetattr(mSlave, termios);
            cfmakeraw(termios);
            tcsetattr(mSlave, 0, termios);
        }

        /// <summary>The serial port the driver opens (e.g. /dev/pts/3).</summary>
        public string SlavePath { get; }

        /// <summary>Bytes the driver wrote; 0 or less when there are none.</summary>
        public int Read(byte[] buffer)
        {
            return read_fd(mMaster, buffer, (IntPtr)buffer.Length).ToInt32();
        }

        public void Write(byte[] data)
        {
            write_fd(mMaster, data, (IntPtr)data.Length);
        }

        public void Dispose()
        {
            close(mSlave);
            close(mMaster);
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int posix_openpt(int flags);

        [DllImport("libc", SetLastError = true)]
        private static extern int grantpt(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern int unlockpt(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr ptsname(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern int open(string path, int flags);

        [DllImport("libc", SetLastError = true)]
        private static extern int close(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern int tcgetattr(int fd, byte[] termios);

        [DllImport("libc", SetLastError = true)]
        private static extern int tcsetattr(int fd, int actions, byte[] termios);

        [DllImport("libc")]
        private static extern void cfmakeraw(byte[] termios);

        [DllImport("libc", EntryPoint = "read", SetLastError = true)]
        private static extern IntPtr read_fd(int fd, byte[] buffer, IntPtr count);

        [DllImport("libc", EntryPoint = "write", SetLastError = true)]
        private static extern IntPtr write_fd(int fd, byte[] buffer, IntPtr count);
    }
}
