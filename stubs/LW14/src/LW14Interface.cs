// Stand-in for: an LW14 DALI interface (I2C address 0x23) with DALI lamps on its bus, as 013 RenriLia.Dali
// reaches it through BOSSMBusClient. The I2C bus is a Unix SOCK_SEQPACKET socket at the node's bus path: each
// message the client writes is one I2C write (register, data...); a one-byte write selects a register to read,
// and the stand-in answers it with that register's byte. Registers: 0 status (bit 0 one-byte telegram received,
// 2 reply timeframe, 3 valid reply, 6 busy), 1 command (write: a two-byte DALI forward frame; read: the reply
// byte). After a frame the status shows busy once, and after a query the reply timeframe once; then a lamp's
// answer stands as a valid one-byte reply until it is read. Frames are applied to the lamps they address
// (short, group, broadcast): direct arc power, off/up/down/step/recall, add to/remove from group, and the
// status, device type, level and group queries answer from the lamp's state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace LW14.StandIn
{
    public sealed class LW14Interface : IDisposable
    {
        private const byte OneByteReceived = 0x01;
        private const byte ReplyTimeframe = 0x04;
        private const byte ValidReply = 0x08;
        private const byte Busy = 0x40;

        private readonly string mPath;
        private readonly Dictionary<int, Lamp> mLamps;
        private readonly Queue<byte> mStatusSteps = new Queue<byte>();
        private readonly object mLock = new object();
        private byte mRegister;
        private byte? mReply;
        private int mListen = -1;
        private int mClient = -1;
        private volatile bool mRunning;

        public LW14Interface(string path, IEnumerable<byte> shortAddresses)
        {
            mPath = path;
            mLamps = shortAddresses.ToDictionary(x => (int)x, x => new Lamp());
        }

        /// <summary>Raised for every DALI forward frame the interface sends on its bus.</summary>
        public event Action<byte, byte> FrameReceived;

        public Lamp GetLamp(int shortAddress)
        {
            lock (mLock)
            {
                return mLamps[shortAddress];
            }
        }

        public void Start()
        {
            mListen = socket(1, 5, 0);
            if (mListen < 0 || bind(mListen, Address(mPath), 110) < 0 || listen(mListen, 1) < 0)
            {
                throw new InvalidOperationException("Cannot listen on " + mPath + " (errno " + Marshal.GetLastWin32Error() + ").");
            }

            mRunning = true;
            new Thread(Run) { IsBackground = true, Name = "LW14 stand-in" }.Start();
        }

        private void Run()
        {
            var buffer = new byte[64];
            while (mRunning)
            {
                var client = accept(mListen, IntPtr.Zero, IntPtr.Zero);
                if (client < 0)
                {
                    continue;
                }

                mClient = client;
                int count;
                while ((count = (int)read(client, buffer, (IntPtr)buffer.Length)) > 0)
                {
                    var answer = Receive(buffer.Take(count).ToArray());
                    if (answer.HasValue)
                    {
                        write(client, new[] { answer.Value }, (IntPtr)1);
                    }
                }

                close(client);
            }
        }

        /// <summary>One I2C write; a register read returns its byte.</summary>
        private byte? Receive(byte[] message)
        {
            lock (mLock)
            {
                mRegister = message[0];
                if (message.Length == 3 && mRegister == 1)
                {
                    mStatusSteps.Clear();
                    mStatusSteps.Enqueue(Busy);
                    var query = message[1] % 2 == 1 && message[2] >= 0x90 && message[2] <= 0xC4;
                    if (query)
                    {
                        mStatusSteps.Enqueue(ReplyTimeframe);
                    }

                    mReply = Apply(message[1], message[2]);
                }

                if (message.Length > 1)
                {
                    return null;
                }

                if (mRegister == 0)
                {
                    return mStatusSteps.Count > 0 ? mStatusSteps.Dequeue() : mReply.HasValue ? (byte)(OneByteReceived | ValidReply) : (byte)0;
                }

                var reply = mReply ?? 0;
                mReply = null;
                return reply;
            }
        }

        /// <summary>Applies a forward frame to the lamps it addresses; the first lamp's answer to a query.</summary>
        private byte? Apply(byte address, byte data)
        {
            FrameReceived?.Invoke(address, data);
            IEnumerable<KeyValuePair<int, Lamp>> lamps;
            if (address >= 0xFE)
                lamps = mLamps;
            else if (address < 0x80)
                lamps = mLamps.Where(x => x.Key == address >> 1);
            else if (address < 0xA0)
                lamps = mLamps.Where(x => (x.Value.Groups & (1 << ((address >> 1) & 0x0F))) != 0);
            else
                return null;

            byte? answer = null;
            foreach (var lamp in lamps.Select(x => x.Value).ToList())
            {
                var result = address % 2 == 0 ? SetLevel(lamp, data) : Command(lamp, data);
                answer ??= result;
            }

            return answer;
        }

        private static byte? SetLevel(Lamp lamp, byte level)
        {
            if (level != 0xFF)
                lamp.Level = level == 0 ? (byte)0 : Math.Min(Math.Max(level, lamp.MinLevel), lamp.MaxLevel);
            return null;
        }

        private static byte? Command(Lamp lamp, byte command)
        {
            var on = lamp.Level > 0;
            switch (command)
            {
                case 0x00: lamp.Level = 0; break;
                case 0x01:
                case 0x03: if (on) lamp.Level = Math.Min((byte)(lamp.Level + 1), lamp.MaxLevel); break;
                case 0x02:
                case 0x04: if (on) lamp.Level = Math.Max((byte)(lamp.Level - 1), lamp.MinLevel); break;
                case 0x05: lamp.Level = lamp.MaxLevel; break;
                case 0x06: lamp.Level = lamp.MinLevel; break;
                case 0x07: if (on) lamp.Level = lamp.Level <= lamp.MinLevel ? (byte)0 : (byte)(lamp.Level - 1); break;
                case 0x08: lamp.Level = on ? Math.Min((byte)(lamp.Level + 1), lamp.MaxLevel) : lamp.MinLevel; break;
                case >= 0x60 and <= 0x6F: lamp.Groups |= 1 << (command - 0x60); break;
                case >= 0x70 and <= 0x7F: lamp.Groups &= ~(1 << (command - 0x70)); break;
                case 0x90: return on ? (byte)0x04 : (byte)0;
                case 0x91: return 0xFF;
                case 0x93: return on ? (byte)0xFF : null;
                case 0x99: return 6;
                case 0xA0: return lamp.Level;
                case 0xA1: return lamp.MaxLevel;
                case 0xA2: return lamp.MinLevel;
                case 0xC0: return (byte)lamp.Groups;
                case 0xC1: return (byte)(lamp.Groups >> 8);
            }

            return null;
        }

        private static byte[] Address(string path)
        {
            // struct sockaddr_un: family AF_UNIX (1), then the path, NUL-terminated.
            var address = new byte[110];
            address[0] = 1;
            var name = System.Text.Encoding.UTF8.GetBytes(path);
            Array.Copy(name, 0, address, 2, Math.Min(name.Length, 107));
            return address;
        }

        public void Dispose()
        {
            mRunning = false;
            if (mListen >= 0)
            {
                shutdown(mListen, 2);
                close(mListen);
                mListen = -1;
            }

            if (mClient >= 0)
                shutdown(mClient, 2);
            unlink(mPath);
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int socket(int domain, int type, int protocol);

        [DllImport("libc", SetLastError = true)]
        private static extern int bind(int fd, byte[] address, int length);

        [DllImport("libc", SetLastError = true)]
        private static extern int listen(int fd, int backlog);

        [DllImport("libc", SetLastError = true)]
        private static extern int accept(int fd, IntPtr address, IntPtr length);

        [DllImport("libc", SetLastError = true)]
        private static extern int shutdown(int fd, int how);

        [DllImport("libc", SetLastError = true)]
        private static extern int close(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern int unlink(string path);

        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);

        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
    }
}
