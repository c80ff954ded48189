// Stand-in for a Z-Wave USB controller. It is no controller: it opens a pseudo-terminal (Linux
// openpt), whose slave path is the "serial port" to set as the Z-Wave node's COM Port, and speaks
// the Serial API: frames of SOF 0x01, length, type (0 request, 1 response), function, payload and
// the XOR checksum (0xFF ^ length ^ type ^ function ^ payload), each answered ACK 0x06, or NAK 0x15
// when its checksum is wrong. Its own frames go out one at a time and are sent again (up to three
// times) until the host ACKs them. It answers version, init data (its node list), capabilities,
// SUC node id, node protocol info and node information, sends data to its devices (the response,
// the transmit-status callback, then the device's report as an application command handler frame),
// tells whether a node failed and removes a failed one, and plays the add-node and remove-node flows
// when a device's button is pressed. Nothing leaves
// the machine.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using StandIns;

namespace ZwaveController.StandIn
{
    /// <summary>The controller (node 1) on a pseudo-terminal with its included and not yet included devices.</summary>
    public sealed class Controller : IDisposable
    {
        public const byte Sof = 0x01;
        public const byte Ack = 0x06;
        public const byte Nak = 0x15;
        public const byte Can = 0x18;

        private readonly PseudoTerminal mPty = new PseudoTerminal();
        private readonly object mWriteLock = new object();
        private readonly BlockingCollection<byte[]> mOutgoing = new BlockingCollection<byte[]>();
        private readonly SemaphoreSlim mAnswered = new SemaphoreSlim(0);
        private readonly List<byte> mFrame = new List<byte>();
        private volatile bool mDisposed;
        private volatile byte mAnswer;
        private byte mCallback;
        private byte mAdded;

        public Controller(IEnumerable<Device> included, IEnumerable<Device> pending)
        {
            foreach (Device device in included)
            {
                Nodes[device.Id] = device;
            }

            foreach (Device device in pending)
            {
                Pending.Enqueue(device);
            }

            new Thread(ReadLoop) { IsBackground = true, Name = "Z-Wave controller stand-in" }.Start();
            new Thread(SendLoop) { IsBackground = true, Name = "Z-Wave controller stand-in sender" }.Start();
        }

        public string SlavePath => mPty.SlavePath;

        /// <summary>Included devices by node id (the controller itself is node 1).</summary>
        public ConcurrentDictionary<byte, Device> Nodes { get; } = new ConcurrentDictionary<byte, Device>();

        /// <summary>Devices not in the network, included in this order when their button is pressed in add mode.</summary>
        public ConcurrentQueue<Device> Pending { get; } = new ConcurrentQueue<Device>();

        /// <summary>Every frame the host sent, as received (checksum included).</summary>
        public ConcurrentQueue<byte[]> Received { get; } = new ConcurrentQueue<byte[]>();

        /// <summary>The ACK, NAK and CAN bytes the host answered the controller's frames with.</summary>
        public ConcurrentQueue<byte> Answers { get; } = new ConcurrentQueue<byte>();

        /// <summary>0, or the function (0x4A add, 0x4B remove) whose mode the controller is in.</summary>
        public byte Mode { get; private set; }

        /// <summary>How many of the host's next frames are answered NAK instead of being taken.</summary>
        public int NakNext { get; set; }

        /// <summary>How many of the host's next frames are answered CAN (a frame of the controller's crossed it).</summary>
        public int CanNext { get; set; }

        /// <summary>The next send data is first answered by a failed transmit status under another callback id.</summary>
        public bool WrongCallbackFirst { get; set; }

        /// <summary>The controller's next frame goes out once with a wrong checksum.</summary>
        public bool CorruptNext { get; set; }

        /// <summary>The frame's checksum: 0xFF XOR the bytes from the length to the end of the payload.</summary>
        public static byte Checksum(IReadOnlyList<byte> frame, int end)
        {
            byte checksum = 0xFF;
            for (int i = 1; i < end; i++)
            {
                checksum ^= frame[i];
            }

            return checksum;
        }

        /// <summary>A whole frame: SOF, length, type, function, payload, checksum.</summary>
        public static byte[] Frame(byte type, byte function, params byte[] payload)
        {
            var frame = new List<byte> { Sof, (byte)(payload.Length + 3), type, function };
            frame.AddRange(payload);
            frame.Add(Checksum(frame, frame.Count));
            return frame.ToArray();
        }

        /// <summary>
        /// The button of a device: in add mode the next pending device joins, in remove mode the
        /// device with <paramref name="nodeId"/> leaves.
        /// </summary>
        public void Press(byte nodeId = 0)
        {
            byte mode = Mode;
            Device device = mode == 0x4A ? (Pending.TryDequeue(out Device next) ? next : null) : mode == 0x4B && Nodes.TryGetValue(nodeId, out Device node) ? node : null;
            if (device == null)
            {
                return;
            }

            Request(mode, mCallback, 0x02, 0x00, 0x00);
            Request(mode, new byte[] { mCallback, 0x03, device.Id, (byte)device.NodeInfo().Length }.Concat(device.NodeInfo()).ToArray());
            if (mode == 0x4A)
            {
                Nodes[device.Id] = device;
                mAdded = device.Id;
                Request(mode, mCallback, 0x05, device.Id, 0x00);
            }
            else
            {
                Nodes.TryRemove(device.Id, out _);
                Pending.Enqueue(device);
                Mode = 0;
                Request(mode, mCallback, 0x06, device.Id, 0x00);
            }
        }

        /// <summary>An unsolicited report of a device (e.g. its sensor's new reading).</summary>
        public void Report(byte nodeId, byte[] command)
        {
            Request(0x04, new byte[] { 0x00, nodeId, (byte)command.Length }.Concat(command).ToArray());
        }

        public void Dispose()
        {
            mDisposed = true;
            mOutgoing.CompleteAdding();
            mPty.Dispose();
        }

        private void Request(byte function, params byte[] payload)
        {
            Send(Frame(0x00, function, payload));
        }

        private void Respond(byte function, params byte[] payload)
        {
            Send(Frame(0x01, function, payload));
        }

        private void Send(byte[] frame)
        {
            if (!mOutgoing.IsAddingCompleted)
            {
                mOutgoing.Add(frame);
            }
        }

        private void SendLoop()
        {
            try
            {
                foreach (byte[] frame in mOutgoing.GetConsumingEnumerable())
                {
                    // Sent until the host ACKs it, at most four times; a NAK or silence sends it again.
                    for (int attempt = 0; attempt < 4 && !mDisposed; attempt++)
                    {
                        byte[] bytes = (byte[])frame.Clone();
                        if (CorruptNext)
                        {
                            CorruptNext = false;
                            bytes[bytes.Length - 1] ^= 0xFF;
                        }

                        while (mAnswered.CurrentCount > 0)
                        {
                            mAnswered.Wait(0);
                        }

                        Write(bytes);
                        if (mAnswered.Wait(1600) && mAnswer == Ack)
                        {
                            break;
                        }
                    }
                }
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void ReadLoop()
        {
            byte[] buffer = new byte[1024];
            while (!mDisposed)
            {
                int read = mPty.Read(buffer);
                if (read <= 0)
                {
                    Thread.Sleep(20);
                    continue;
                }

                for (int i = 0; i < read; i++)
                {
                    Take(buffer[i]);
                }
            }
        }

        private void Take(byte b)
        {
            if (mFrame.Count == 0)
            {
                if (b == Sof)
                {
                    mFrame.Add(b);
                }
                else if (b == Ack || b == Nak || b == Can)
                {
                    Answers.Enqueue(b);
                    mAnswer = b;
                    mAnswered.Release();
                }

                return;
            }

            mFrame.Add(b);
            if (mFrame.Count < 2 || mFrame.Count < mFrame[1] + 2)
            {
                return;
            }

            byte[] frame = mFrame.ToArray();
            mFrame.Clear();
            Received.Enqueue(frame);
            if (NakNext > 0 || Checksum(frame, frame.Length - 1) != frame[frame.Length - 1])
            {
                NakNext = Math.Max(0, NakNext - 1);
                Write(new[] { Nak });
            }
            else if (CanNext > 0)
            {
                CanNext--;
                Write(new[] { Can });
            }
            else
            {
                Write(new[] { Ack });
                Answer(frame[3], frame.Skip(4).Take(frame.Length - 5).ToArray());
            }
        }

        private void Answer(byte function, byte[] payload)
        {
            byte node = payload.Length > 0 ? payload[0] : (byte)0;
            Nodes.TryGetValue(node, out Device device);
            switch (function)
            {
                case 0x15:
                    Respond(function, "Z-Wave 4.05\0".Select(c => (byte)c).Concat(new byte[] { 0x01 }).ToArray());
                    break;
                case 0x02:
                    // Serial API version, capabilities, the node bitmap (29 bytes), chip type and version.
                    var bitmap = new byte[29];
                    foreach (byte id in Nodes.Keys.Concat(new byte[] { 1 }))
                    {
                        bitmap[(id - 1) / 8] |= (byte)(1 << ((id - 1) % 8));
                    }

                    Respond(function, new byte[] { 0x05, 0x08, 29 }.Concat(bitmap).Concat(new byte[] { 0x05, 0x00 }).ToArray());
                    break;
                case 0x05:
                    // A primary controller that is the SUC.
                    Respond(function, 0x10);
                    break;
                case 0x56:
                    Respond(function, 0x01);
                    break;
                case 0x41:
                    // Listening and routing; basic, generic, specific class (a static controller for node 1).
                    Respond(function, device != null ? new byte[] { 0xD3, 0x1C, 0x00, device.Basic, device.Generic, device.Specific } : node == 1 ? new byte[] { 0xD3, 0x1C, 0x00, 0x02, 0x02, 0x07 } : new byte[6]);
                    break;
                case 0x60:
                    Respond(function, 0x01);
                    Request(0x49, device != null && device.Reachable ? new byte[] { 0x84, node, (byte)device.NodeInfo().Length }.Concat(device.NodeInfo()).ToArray() : new byte[] { 0x81, 0x00, 0x00 });
                    break;
                case 0x13:
                    SendData(device, payload);
                    break;
                case 0x4A:
                case 0x4B:
                    // Mode (1 any node, with the high power and network wide bits, or 5 stop) and callback id.
                    mCallback = payload[payload.Length - 1];
                    if ((payload[0] & 0x0F) == 0x01)
                    {
                        Mode = function;
                        Request(function, mCallback, 0x01, 0x00, 0x00);
                    }
                    else if ((payload[0] & 0x0F) == 0x05)
                    {
                        Mode = 0;
                        Request(function, mCallback, 0x06, function == 0x4A ? mAdded : (byte)0, 0x00);
                        mAdded = 0;
                    }

                    break;
                case 0x62:
                    Respond(function, device != null && device.Reachable ? (byte)0 : (byte)1);
                    break;
                case 0x61:
                    // Remove failed node: only a node that does not answer leaves (callback status 1), else 0.
                    Respond(function, 0x00);
                    bool failed = device != null && !device.Reachable && Nodes.TryRemove(node, out _);
                    Request(function, payload[payload.Length - 1], failed ? (byte)0x01 : (byte)0x00);
                    break;
            }
        }

        private void SendData(Device device, byte[] payload)
        {
            // Node, length, command, transmit options, callback id.
            byte callback = payload[payload.Length - 1];
            byte[] command = payload.Skip(2).Take(payload[1]).ToArray();
            Respond(0x13, 0x01);
            if (WrongCallbackFirst)
            {
                WrongCallbackFirst = false;
                Request(0x13, (byte)(callback - 1), 0x01, 0x00, 0x00);
            }

            if (device == null || !device.Reachable)
            {
                Request(0x13, callback, 0x01, 0x00, 0x00);
                return;
            }

            byte[] report = device.Handle(command);
            Request(0x13, callback, 0x00, 0x00, 0x02);
            if (report != null)
            {
                Report(device.Id, report);
            }
        }

        private void Write(byte[] data)
        {
            lock (mWriteLock)
            {
                if (!mDisposed)
                {
                    mPty.Write(data);
                }
            }
        }
    }
}
