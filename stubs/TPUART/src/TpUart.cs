// Stand-in for: the TP-UART 2 bus coupler of a Jigsaw controller (its serial port, 19200 8E1) with a KNX
// twisted-pair bus behind it, reached by 015 RenriLia.Jigsaw's KNXTPUARTDriver.
// What it does: opens a pseudo-terminal (Linux openpt) whose slave path is the serial port the driver opens and
// answers the host's services: U_Reset.req (0x01) with a reset indication (0x03), U_State.req (0x02) with a state
// indication (0x07, no errors); U_SetAddress (0x28 and two address bytes) and U_ActivateCRC (0x25) are kept. A
// telegram sent byte by byte (U_L_DataStart/Continue 0x80 + index, U_L_DataEnd 0x40 + index before the last byte)
// goes on the bus when its index run and checksum hold and is confirmed 0x8B, else refused 0x0B. The bus keeps each
// group address's last value and answers a group read with a response from 1.1.10; Write(...) puts a telegram on
// the bus from 1.1.10, as a wall switch would. Frames to the host carry a CRC-16 (0x1021, initial 0x1D0F) once CRC
// is activated. A reset forgets the address and the CRC. Nothing leaves the machine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using StandIns;

namespace TPUART.StandIn
{
    /// <summary>The TP-UART and its bus.</summary>
    public sealed class TpUart : IDisposable
    {
        /// <summary>The individual address of the bus device that answers reads and sends switch telegrams.</summary>
        public const ushort BusDevice = 0x110A;

        private readonly PseudoTerminal mPty = new PseudoTerminal();
        private readonly Dictionary<ushort, byte[]> mValues = new Dictionary<ushort, byte[]>();
        private readonly List<string> mTelegrams = new List<string>();
        private readonly List<byte> mFrame = new List<byte>();
        private int mAddressBytes;
        private int mDataIndex = -1;
        private bool mLastByte;
        private bool mBroken;
        private volatile bool mDisposed;

        public TpUart()
        {
            new Thread(ReadLoop) { IsBackground = true, Name = "TP-UART stand-in" }.Start();
        }

        /// <summary>The serial port the driver opens (e.g. /dev/pts/3).</summary>
        public string SlavePath => mPty.SlavePath;

        /// <summary>The individual address the host set (U_SetAddress).</summary>
        public ushort Address { get; private set; }

        /// <summary>True after U_ActivateCRC, until a reset.</summary>
        public bool Crc { get; private set; }

        /// <summary>Every group telegram on the bus, as "write 1/2/3 0C-33", "read 1/2/4" or "response 1/2/4 01".</summary>
        public string[] Telegrams
        {
            get { lock (this) return mTelegrams.ToArray(); }
        }

        /// <summary>The data bytes last written (or answered) to the group address (a short value as one byte); null when none.</summary>
        public byte[] this[string groupAddress]
        {
            get { lock (this) return mValues.TryGetValue(ParseGroup(groupAddress), out var value) ? value : null; }
        }

        /// <summary>A group write from the bus device; short data (6 bits or less) rides in the APCI byte.</summary>
        public void Write(string groupAddress, byte[] data, bool shortData)
        {
            ushort group = ParseGroup(groupAddress);
            lock (this)
            {
                Record("write", group, data);
                mValues[group] = data;
            }
            Send(Telegram(0x80, group, data, shortData));
        }

        /// <summary>CRC-16 of the TP-UART's host frames: polynomial 0x1021, initial value 0x1D0F, high byte sent first.</summary>
        public static ushort Crc16(IEnumerable<byte> data)
        {
            ushort crc = 0x1D0F;
            foreach (byte b in data)
            {
                crc ^= (ushort)(b << 8);
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
                }
            }
            return crc;
        }

        /// <summary>The frame's checksum: the inverted XOR of its bytes.</summary>
        public static byte Checksum(IEnumerable<byte> frame) => (byte)~frame.Aggregate(0, (x, b) => x ^ b);

        public static ushort ParseGroup(string text)
        {
            string[] parts = text.Split('/');
            return (ushort)((int.Parse(parts[0]) << 11) | (int.Parse(parts[1]) << 8) | int.Parse(parts[2]));
        }

        public void Dispose()
        {
            mDisposed = true;
            mPty.Dispose();
        }

        private void ReadLoop()
        {
            byte[] buffer = new byte[256];
            while (!mDisposed)
            {
                int read = mPty.Read(buffer);
                if (read <= 0)
                {
                    Thread.Sleep(50);
                    continue;
                }
                foreach (byte b in buffer.Take(read))
                {
                    Take(b);
                }
            }
        }

        private void Take(byte b)
        {
            if (mAddressBytes > 0)
            {
                Address = (ushort)((Address << 8) | b);
                mAddressBytes--;
            }
            else if (mDataIndex >= 0)
            {
                // A byte out of its index order spoils the telegram.
                mBroken |= mDataIndex != mFrame.Count;
                mFrame.Add(b);
                mDataIndex = -1;
                if (mLastByte)
                {
                    mLastByte = false;
                    Transmit(mFrame.ToArray(), !mBroken);
                    mFrame.Clear();
                    mBroken = false;
                }
            }
            else if ((b & 0xC0) == 0x80)
            {
                mDataIndex = b & 0x3F;
                if (mDataIndex == 0)
                {
                    mFrame.Clear();
                    mBroken = false;
                }
            }
            else if ((b & 0xC0) == 0x40)
            {
                mDataIndex = b & 0x3F;
                mLastByte = true;
            }
            else if (b == 0x01)
            {
                Address = 0;
                Crc = false;
                mFrame.Clear();
                Send(new byte[] { 0x03 });
            }
            else if (b == 0x02)
            {
                Send(new byte[] { 0x07 });
            }
            else if (b == 0x25)
            {
                Crc = true;
            }
            else if (b == 0x28)
            {
                mAddressBytes = 2;
            }
        }

        /// <summary>A telegram from the host: on the bus and confirmed when it is whole, refused otherwise.</summary>
        private void Transmit(byte[] frame, bool whole)
        {
            if (!whole || frame.Length < 8 || Checksum(frame.Take(frame.Length - 1)) != frame[frame.Length - 1])
            {
                Send(new byte[] { 0x0B });
                return;
            }
            Send(new byte[] { 0x8B });
            if ((frame[5] & 0x80) == 0)
            {
                return;
            }
            ushort group = (ushort)((frame[3] << 8) | frame[4]);
            int length = frame[5] & 0x0F;
            int apci = frame[7] & 0xC0;
            byte[] data = length <= 1 ? new[] { (byte)(frame[7] & 0x3F) } : frame.Skip(8).Take(length - 1).ToArray();
            byte[] answer = null;
            lock (this)
            {
                if (apci == 0x00)
                {
                    Record("read", group, null);
                    if (mValues.TryGetValue(group, out var value))
                    {
                        Record("response", group, value);
                        answer = Telegram(0x40, group, value, value.Length == 1 && value[0] < 0x40);
                    }
                }
                else
                {
                    Record(apci == 0x80 ? "write" : "response", group, data);
                    mValues[group] = data;
                }
            }
            if (answer != null)
            {
                Send(answer);
            }
        }

        private byte[] Telegram(byte apci, ushort group, byte[] data, bool shortData)
        {
            var frame = new List<byte> { 0xBC, BusDevice >> 8, BusDevice & 0xFF, (byte)(group >> 8), (byte)group };
            frame.AddRange(shortData ? new byte[] { 0xE1, 0, (byte)(apci | (data[0] & 0x3F)) } : new byte[] { (byte)(0xE1 + data.Length), 0, apci }.Concat(data));
            frame.Add(Checksum(frame));
            if (Crc)
            {
                ushort crc = Crc16(frame);
                frame.AddRange(new[] { (byte)(crc >> 8), (byte)crc });
            }
            return frame.ToArray();
        }

        private void Record(string kind, ushort group, byte[] data)
        {
            mTelegrams.Add($"{kind} {group >> 11}/{(group >> 8) & 7}/{group & 0xFF}" + (data == null ? "" : " " + BitConverter.ToString(data)));
        }

        /// <summary>One reply at a time, with a pause after it, as the chip's replies come apart on the line.</summary>
        private void Send(byte[] data)
        {
            lock (mPty)
            {
                if (!mDisposed)
                {
                    mPty.Write(data);
                    Thread.Sleep(30);
                }
            }
        }
    }
}
