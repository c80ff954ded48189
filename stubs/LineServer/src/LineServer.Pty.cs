// Stand-in for a serial device of 016 RenriLia.Basic: the line server's pseudo-terminal (Linux /dev/ptmx). Its slave
// path (e.g. /dev/pts/3) is the Basic node's Serial Port; the master is served as one more peer.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace LineServer.StandIn
{
    public sealed partial class LineServer
    {
        private const int ORdWr = 2;
        private const int ONoCtty = 0x100;
        private int mSlave = -1;

        /// <summary>
        /// Opens a pseudo-terminal and serves its master; returns the slave path. The stand-in holds the
        /// slave open itself, in raw mode (no echo, bytes as they are), so the master stays readable while
        /// the driver reconnects.
        /// </summary>
        public string OpenPty()
        {
            // Opened as a file so that Mono serves it as a stream (it refuses a stream on a raw descriptor).
            var stream = new FileStream("/dev/ptmx", FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            var master = (int)stream.SafeFileHandle.DangerousGetHandle();
            if (grantpt(master) != 0 || unlockpt(master) != 0)
                throw new InvalidOperationException("No pseudo-terminal.");

            var path = Marshal.PtrToStringAnsi(ptsname(master));
            mSlave = open(path, ORdWr | ONoCtty);
            var termios = new byte[256];
            tcgetattr(mSlave, termios);
            cfmakeraw(termios);
            tcsetattr(mSlave, 0, termios);
            Serve(new Peer { Stream = stream });
            return path;
        }

        private void ClosePty()
        {
            if (mSlave >= 0)
                close(mSlave);
            mSlave = -1;
        }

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
    }
}
