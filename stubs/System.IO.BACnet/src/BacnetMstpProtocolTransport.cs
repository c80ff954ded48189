// Stands for the BACnet library's MS/TP data link (ASHRAE 135 clause 9) on a serial port, as a master station:
// frames 55 FF, type, destination, source, length, header CRC, data, data CRC (annex G); it answers Poll For
// Master, sends up to MaxInfoFrames of its frames while it holds the token, passes the token to the next master
// it found by polling (one more station polled every 50 tokens, and on each turn while it is alone), and takes
// the token itself when the line stays silent.
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;

namespace System.IO.BACnet
{
    public class BacnetMstpProtocolTransport : IBacnetTransport
    {
        private const byte Token = 0, PollForMaster = 1, ReplyToPollForMaster = 2, TestRequest = 3, TestResponse = 4, DataExpectingReply = 5;
        private readonly string mPortName;
        private readonly int mBaudRate;
        private readonly Queue<byte[]> mOutgoing = new Queue<byte[]>();
        private SerialPort mPort;
        private byte mNextStation;
        private byte mPollStation;
        private int mTokenCount;

        public BacnetMstpProtocolTransport(string portName, int baudRate, short sourceAddress = -1, byte maxMaster = 127, byte maxInfoFrames = 1)
        {
            mPortName = portName;
            mBaudRate = baudRate;
            SourceAddress = sourceAddress;
            MaxMaster = maxMaster;
            MaxInfoFrames = maxInfoFrames;
        }

        public event MessageReceivedHandler MessageReceived;

        public short SourceAddress { get; }

        public byte MaxMaster { get; }

        public byte MaxInfoFrames { get; }

        public int HeaderLength => 8;

        public BacnetMaxAdpu MaxAdpuLength => BacnetMaxAdpu.MAX_APDU480;

        private byte This => (byte)SourceAddress;

        public BacnetAddress GetBroadcastAddress()
        {
            return new BacnetAddress(BacnetAddressTypes.MSTP, 0, new byte[] { 255 });
        }

        public void Start()
        {
            mPort = new SerialPort(mPortName, mBaudRate, Parity.None, 8, StopBits.One) { ReadTimeout = 20 };
            mPort.Open();
            mNextStation = mPollStation = This;
            new Thread(Run) { IsBackground = true, Name = "BACnet MS/TP " + mPortName }.Start();
        }

        /// <summary>Queues the NPDU as a data frame (expecting a reply when its control octet says so) for the next token.</summary>
        public void Send(byte[] buffer, int length, BacnetAddress address)
        {
            byte type = (byte)((buffer[HeaderLength + 1] & 0x04) != 0 ? DataExpectingReply : DataExpectingReply + 1);
            lock (mOutgoing)
            {
                mOutgoing.Enqueue(EncodeFrame(type, address.adr.FirstOrDefault(), This, buffer.Skip(HeaderLength).Take(length - HeaderLength).ToArray()));
            }
        }

        /// <summary>A frame: the header CRC is sent complemented, the data CRC complemented, low octet first.</summary>
        public static byte[] EncodeFrame(byte frameType, byte destination, byte source, byte[] data)
        {
            var frame = new List<byte> { 0x55, 0xFF, frameType, destination, source, (byte)(data.Length >> 8), (byte)data.Length };
            frame.Add((byte)~frame.Skip(2).Aggregate((byte)0xFF, HeaderCrc));
            if (data.Length > 0)
            {
                ushort crc = (ushort)~data.Aggregate((ushort)0xFFFF, DataCrc);
                frame.AddRange(data);
                frame.AddRange(new[] { (byte)crc, (byte)(crc >> 8) });
            }

            return frame.ToArray();
        }

        /// <summary>Annex G.1: the CRC-8 (x^8 + x^7 + 1) of the header; over the header and its CRC it leaves 0x55.</summary>
        public static byte HeaderCrc(byte crc, byte data)
        {
            int c = crc ^ data;
            c ^= (c << 1) ^ (c << 2) ^ (c << 3) ^ (c << 4) ^ (c << 5) ^ (c << 6) ^ (c << 7);
            return (byte)((c & 0xFE) ^ ((c >> 8) & 1));
        }

        /// <summary>Annex G.2: the CRC-CCITT of the data; over the data and its CRC it leaves 0xF0B8.</summary>
        public static ushort DataCrc(ushort crc, byte data)
        {
            int low = (crc & 0xFF) ^ data;
            return (ushort)((crc >> 8) ^ (low << 8) ^ (low << 3) ^ (low << 12) ^ (low >> 4) ^ (low & 0x0F) ^ ((low & 0x0F) << 7));
        }

        private void Run()
        {
            while (mPort is { IsOpen: true })
            {
                try
                {
                    // Alone on the line this station keeps the token; else it waits for it, and takes it after the
                    // silence that tells it is lost (500 ms and 10 ms for each station before this one).
                    if (mNextStation == This || !Receive(500 + 10 * This, true))
                    {
                        mNextStation = This;
                        UseToken();
                    }
                }
                catch (Exception ex) when (ex is IOException || ex is InvalidOperationException)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Reads frames for the given time (waiting for the token: until the line is silent that long); handles those
        /// to this station. True when the token came.
        /// </summary>
        private bool Receive(int milliseconds, bool untilToken)
        {
            var until = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (DateTime.UtcNow < until)
            {
                if (!ReadFrame(out byte type, out byte destination, out byte source, out byte[] data))
                {
                    continue;
                }

                until = untilToken ? DateTime.UtcNow.AddMilliseconds(milliseconds) : until;
                if (destination != This && destination != 255)
                {
                    continue;
                }

                switch (type)
                {
                    case Token:
                        UseToken();
                        return true;
                    case PollForMaster:
                        Write(EncodeFrame(ReplyToPollForMaster, source, This, new byte[0]));
                        break;
                    case ReplyToPollForMaster:
                        mNextStation = source;
                        return false;
                    case TestRequest:
                        Write(EncodeFrame(TestResponse, source, This, data));
                        break;
                    case DataExpectingReply:
                    case DataExpectingReply + 1:
                        MessageReceived?.Invoke(this, data, 0, data.Length, new BacnetAddress(BacnetAddressTypes.MSTP, 0, new[] { source }));
                        break;
                }

                if (!untilToken)
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>Sends up to MaxInfoFrames queued frames (waiting for a reply to those expecting one), then passes the token.</summary>
        private void UseToken()
        {
            for (int i = 0; i < Math.Max(1, (int)MaxInfoFrames); i++)
            {
                byte[] frame;
                lock (mOutgoing)
                {
                    if (mOutgoing.Count == 0)
                    {
                        break;
                    }

                    frame = mOutgoing.Dequeue();
                }

                Write(frame);
                if (frame[2] == DataExpectingReply && frame[3] != 255)
                {
                    Receive(255, false);
                }
            }

            if (++mTokenCount >= 50 || mNextStation == This)
            {
                mTokenCount = 0;
                mPollStation = (byte)((mPollStation + 1) % (MaxMaster + 1));
                if (mPollStation != This && mPollStation != mNextStation)
                {
                    Write(EncodeFrame(PollForMaster, mPollStation, This, new byte[0]));
                }

                Receive(20, false);
            }

            if (mNextStation != This)
            {
                Write(EncodeFrame(Token, mNextStation, This, new byte[0]));
            }
        }

        private void Write(byte[] frame)
        {
            mPort.Write(frame, 0, frame.Length);
        }

        /// <summary>Reads one frame whose CRCs hold; false when none came within the port's read timeout.</summary>
        private bool ReadFrame(out byte type, out byte destination, out byte source, out byte[] data)
        {
            type = destination = source = 0;
            data = null;
            try
            {
                if (mPort.ReadByte() != 0x55 || mPort.ReadByte() != 0xFF)
                {
                    return false;
                }

                byte[] header = ReadBytes(6);
                int length = (header[3] << 8) | header[4];
                data = length > 0 ? ReadBytes(length + 2) : new byte[0];
                if (header.Aggregate((byte)0xFF, HeaderCrc) != 0x55 || (length > 0 && data.Aggregate((ushort)0xFFFF, DataCrc) != 0xF0B8))
                {
                    return false;
                }

                type = header[0];
                destination = header[1];
                source = header[2];
                data = data.Take(length).ToArray();
                return true;
            }
            catch (TimeoutException)
            {
                return false;
            }
        }

        private byte[] ReadBytes(int count)
        {
            byte[] bytes = new byte[count];
            for (int read = 0; read < count; )
            {
                read += mPort.Read(bytes, read, count - read);
            }

            return bytes;
        }

        public void Dispose()
        {
            mPort?.Close();
        }
    }
}
