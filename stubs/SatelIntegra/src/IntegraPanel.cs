// Stand-in for: a Satel INTEGRA alarm panel reached through its ETHM-1 module (TCP, FE FE frames).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace SatelIntegra.StandIn
{
    /// <summary>
    /// Keeps the panel's bitmaps (one a read command: zones 16 bytes, partitions 4, outputs 16),
    /// answers reads and the new-data query (0x7F), checks the crc of every frame and the user code
    /// of every control, and acts on arm, disarm, clear alarm, bypass and output controls with a
    /// 0xEF result. Outputs 1 to 8 are bi-switches, the others burglary outputs.
    /// </summary>
    public sealed class IntegraPanel : IDisposable
    {
        /// <summary>
        /// Bytes collect from an FE FE start until FE 0D. Unframe strips the FE F0 stuffing and
        /// checks the crc, Answer builds the reply under mLock, and Frame stuffs and wraps it.
        /// mState holds one bitmap per command, which State creates on first use. Set flags that
        /// command in mNewData when a bit really changes, and every new connection flags all 48
        /// commands as new.
        /// </summary>
        private const byte ZonesViolation = 0x00, ZonesAlarm = 0x02, ZonesBypass = 0x06, ArmedSuppressed = 0x09, ArmedReally = 0x0A;
        private const byte ArmedMode2 = 0x0B, ArmedMode3 = 0x0C, PartitionsAlarm = 0x13, OutputsState = 0x17;
        private readonly TcpListener mListener;
        private readonly string mUserCode;
        private readonly Dictionary<byte, byte[]> mState = new();
        private readonly bool[] mNewData = new bool[48];
        private readonly object mLock = new();
        private readonly CancellationTokenSource mStop = new();

        public IntegraPanel(IPAddress address, int port, string userCode)
        {
            mListener = new TcpListener(address, port);
            mUserCode = userCode;
        }

        public int Port => ((IPEndPoint)mListener.LocalEndpoint).Port;

        /// <summary>Each control received (command byte), valid code or not.</summary>
        public List<byte> Controls { get; } = new();

        public void Start()
        {
            mListener.Start();
            Task.Run(AcceptAsync);
        }

        public bool IsArmed(int partition) => Get(ArmedReally, partition);

        public bool IsOutputOn(int output) => Get(OutputsState, output);

        /// <summary>Violates or restores a zone; a violated zone of an armed panel raises the alarm.</summary>
        public void ViolateZone(int zone, bool violated)
        {
            lock (mLock)
            {
                Set(ZonesViolation, zone, violated);
                // Any armed partition makes a violation raise the alarm, even for a bypassed zone,
                // and every armed partition then goes into alarm. A real panel alarms only the
                // partitions the zone belongs to and skips bypassed zones.
                if (violated && State(ArmedReally).Any(b => b != 0))
                {
                    Set(ZonesAlarm, zone, true);
                    for (var p = 1; p <= 32; p++)
                        if (Get(ArmedReally, p)) Set(PartitionsAlarm, p, true);
                }
            }
        }

        private byte[] State(byte command)
        {
            if (!mState.TryGetValue(command, out var bits))
                mState[command] = bits = new byte[command <= 0x08 || command >= 0x26 && command <= 0x29 || command == OutputsState ? 16 : command >= 0x1B && command <= 0x1F || command == 0x2C || command == 0x2D ? 47 : 4];
            return bits;
        }

        private bool Get(byte command, int n)
        {
            lock (mLock) return (State(command)[(n - 1) / 8] & (1 << ((n - 1) % 8))) != 0;
        }

        private void Set(byte command, int n, bool on)
        {
            var bits = State(command);
            var old = bits[(n - 1) / 8];
            bits[(n - 1) / 8] = (byte)(on ? old | (1 << ((n - 1) % 8)) : old & ~(1 << ((n - 1) % 8)));
            mNewData[command] |= old != bits[(n - 1) / 8];
        }

        private async Task AcceptAsync()
        {
            while (!mStop.IsCancellationRequested)
            {
                TcpClient client;
                try { client = await mListener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                lock (mLock)
                    for (var i = 0; i < mNewData.Length; i++) mNewData[i] = true;
                _ = Task.Run(() => ServeAsync(client));
            }
        }

        private async Task ServeAsync(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                var frame = new List<byte>();
                var buffer = new byte[1024];
                int read;
                try
                {
                    while ((read = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    {
                        for (var i = 0; i < read; i++)
                        {
                            frame.Add(buffer[i]);
                            if (frame.Count == 1 && frame[0] != 0xFE) frame.Clear();
                            if (frame.Count < 4 || frame[frame.Count - 2] != 0xFE || frame[frame.Count - 1] != 0x0D) continue;
                            var payload = Unframe(frame);
                            frame.Clear();
                            if (payload == null) continue; // a wrong crc gets no answer
                            byte[] answer;
                            lock (mLock) answer = Frame(Answer(payload));
                            await stream.WriteAsync(answer, 0, answer.Length);
                        }
                    }
                }
                catch (Exception) { }
            }
        }

        private List<byte> Answer(List<byte> request)
        {
            var command = request[0];
            switch (command)
            {
                case 0x7E:
                    // The version reply is always these fixed bytes, where a real panel reports
                    // its own type and firmware.
                    return new List<byte> { 0x7E, 0x03 }.Concat("12320200101".Select(c => (byte)c)).Concat(new byte[] { 0, 0 }).ToList();
                case 0x7F:
                    var flags = new byte[6];
                    for (var i = 0; i < 48; i++)
                        if (mNewData[i]) flags[i / 8] |= (byte)(1 << (i % 8));
                    Array.Clear(mNewData, 0, mNewData.Length);
                    return new List<byte> { 0x7F }.Concat(flags).ToList();
                case 0xEE:
                    var number = request[2];
                    var function = (byte)(request[1] != 0x04 ? 0 : number <= 8 ? 0x19 : 0x01);
                    // Names are made up from the element number and padded to 16 characters, where
                    // a real panel returns the names set in its configuration.
                    return new List<byte> { 0xEE, request[1], number, function }.Concat(("Device " + number).PadRight(16).Select(c => (byte)c)).ToList();
            }
            if (command < 0x30)
                return new List<byte> { command }.Concat(State(command)).ToList();
            if (command < 0x80 || request.Count < 9)
                return Result(0x08);
            Controls.Add(command);
            var code = string.Concat(request.Skip(1).Take(8).Select(b => b.ToString("X2"))).TrimEnd('F');
            if (code != mUserCode)
                return Result(0x01);
            var bits = request.Skip(9).ToArray();
            for (var n = 1; n <= bits.Length * 8; n++)
            {
                if ((bits[(n - 1) / 8] & (1 << ((n - 1) % 8))) == 0) continue;
                switch (command & 0xDF) // the forced arms 0xA0 to 0xA3 act as 0x80 to 0x83
                {
                    case 0x80: case 0x81: case 0x82: case 0x83:
                        Set(ArmedReally, n, true);
                        Set(ArmedSuppressed, n, true);
                        Set(ArmedMode2, n, (command & 0x03) == 0x02);
                        Set(ArmedMode3, n, (command & 0x03) == 0x03);
                        break;
                    case 0x84:
                        foreach (var c in new[] { ArmedReally, ArmedSuppressed, ArmedMode2, ArmedMode3 }) Set(c, n, false);
                        break;
                    case 0x85: Set(PartitionsAlarm, n, false); break;
                    case 0x86: Set(ZonesBypass, n, true); break;
                    case 0x87: Set(ZonesBypass, n, false); break;
                    case 0x88: Set(OutputsState, n, true); break;
                    case 0x89: Set(OutputsState, n, false); break;
                    case 0x91: Set(OutputsState, n, !Get(OutputsState, n)); break;
                    default: return Result(0x08);
                }
            }
            return Result(0x00);
        }

        private static List<byte> Result(byte code) => new() { 0xEF, code };

        /// <summary>The ETHM-1 crc16: from 0x147A, per byte rotate left, invert, add high byte and the byte.</summary>
        private static ushort Crc(IEnumerable<byte> bytes)
        {
            var crc = 0x147A;
            foreach (var b in bytes)
            {
                crc = ((crc << 1) | (crc >> 15)) & 0xFFFF ^ 0xFFFF;
                crc = (crc + (crc >> 8) + b) & 0xFFFF;
            }
            return (ushort)crc;
        }

        private static List<byte> Unframe(List<byte> frame)
        {
            var body = new List<byte>();
            for (var i = 2; i < frame.Count - 2; i++)
                if (!(frame[i] == 0xF0 && frame[i - 1] == 0xFE && i > 2)) body.Add(frame[i]);
            if (frame[0] != 0xFE || frame[1] != 0xFE || body.Count < 3) return null;
            var payload = body.Take(body.Count - 2).ToList();
            return Crc(payload) == (body[body.Count - 2] << 8 | body[body.Count - 1]) ? payload : null;
        }

        private static byte[] Frame(List<byte> payload)
        {
            var crc = Crc(payload);
            var frame = new List<byte> { 0xFE, 0xFE };
            foreach (var b in payload.Concat(new[] { (byte)(crc >> 8), (byte)crc }))
            {
                frame.Add(b);
                if (b == 0xFE) frame.Add(0xF0);
            }
            frame.AddRange(new byte[] { 0xFE, 0x0D });
            return frame.ToArray();
        }

        public void Dispose()
        {
            mStop.Cancel();
            mListener.Stop();
        }
    }
}
