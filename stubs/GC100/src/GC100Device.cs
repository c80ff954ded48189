// Stand-in for: a GC-100 network adapter (IR outputs, relays, sensor inputs) with a GC-IRL IR learner on its
// serial port, reached by 032 RenriLia.GC100 over TCP.
// What it does: listens on address:4998 (the driver's fixed port, so each test uses its own 127.0.0.x) for the
// ASCII control protocol, commands and replies ending in a carriage return: getdevices lists its modules
// (3: three relays, 4: three IR outputs, 5: three sensor inputs) and ends with endlistdevices; getversion;
// sendir,m:c,id,freq,count,offset,on,off,... is checked (module, connector, IR module, odd offset, even
// pulse count) and answered completeir,m:c,id; stopir; setstate/getstate answer state,m:c,v from the relay
// and input states it keeps; a changed input is pushed as statechange,m:c,v; errors are unknowncommand N.
// The learner's serial port is served on address:4999: "e1".."e4" set its end delay, and a learned code is
// written to its clients as the learner's line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GC100.StandIn
{
    /// <summary>
    /// The GC-100 stand-in: a control port and a learner port, each a TCP server.
    /// </summary>
    public sealed class GC100Device : IDisposable
    {
        /// <summary>Module number, connector count and type as getdevices reports them.</summary>
        private static readonly (int Module, int Count, string Type)[] Modules = { (3, 3, "RELAY"), (4, 3, "IR"), (5, 3, "SENSOR") };

        private readonly TcpListener mControl;
        private readonly TcpListener mLearner;
        private readonly List<TcpClient> mControlClients = new List<TcpClient>();
        private readonly List<TcpClient> mLearnerClients = new List<TcpClient>();
        private readonly Dictionary<string, bool> mStates = new Dictionary<string, bool>();
        private readonly List<string> mSent = new List<string>();
        private readonly object mLock = new object();
        private volatile bool mRunning;

        public GC100Device(IPAddress address)
        {
            mControl = new TcpListener(address, 4998);
            mLearner = new TcpListener(address, 4999);
        }

        /// <summary>Every sendir line accepted, in order.</summary>
        public string[] SentCodes
        {
            get
            {
                lock (mLock)
                {
                    return mSent.ToArray();
                }
            }
        }

        /// <summary>The learner's end delay as the last "eN" set it (1..4; 0 before any).</summary>
        public int LearnerDelay { get; private set; }

        /// <summary>Raised with every command line the control port receives.</summary>
        public event Action<string> CommandReceived;

        public void Start()
        {
            mControl.Start();
            mLearner.Start();
            mRunning = true;
            new Thread(() => AcceptLoop(mControl, mControlClients)) { IsBackground = true, Name = "GC100 control" }.Start();
            new Thread(() => AcceptLoop(mLearner, mLearnerClients)) { IsBackground = true, Name = "GC100 learner" }.Start();
        }

        /// <summary>The state of a relay or sensor input (false until set).</summary>
        public bool GetState(int module, int connector)
        {
            return GetStateOf(module + ":" + connector);
        }

        /// <summary>A sensor input changes: the state is kept and pushed to every control client.</summary>
        public void SetInput(int module, int connector, bool state)
        {
            lock (mLock)
            {
                mStates[module + ":" + connector] = state;
            }

            Broadcast(mControlClients, "statechange," + module + ":" + connector + "," + (state ? "1" : "0") + "\r");
        }

        /// <summary>The learner reports a code (a "GC-IRL,..." line) to its clients.</summary>
        public void Learn(string line)
        {
            Broadcast(mLearnerClients, line + "\r");
        }

        public void Dispose()
        {
            mRunning = false;
            mControl.Stop();
            mLearner.Stop();
            lock (mLock)
            {
                foreach (var client in mControlClients.Concat(mLearnerClients))
                {
                    client.Close();
                }

                mControlClients.Clear();
                mLearnerClients.Clear();
            }
        }

        private void AcceptLoop(TcpListener listener, List<TcpClient> clients)
        {
            while (mRunning)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }

                lock (mLock)
                {
                    clients.Add(client);
                }

                new Thread(() => Serve(client, clients)) { IsBackground = true, Name = "GC100 session" }.Start();
            }
        }

        private void Serve(TcpClient client, List<TcpClient> clients)
        {
            var text = new StringBuilder();
            var buffer = new byte[4096];
            try
            {
                var stream = client.GetStream();
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    text.Append(Encoding.ASCII.GetString(buffer, 0, read));
                    int end;
                    while ((end = text.ToString().IndexOfAny(new[] { '\r', '\n' })) >= 0)
                    {
                        var line = text.ToString(0, end).Trim();
                        text.Remove(0, end + 1);
                        if (line.Length == 0)
                        {
                            continue;
                        }

                        var reply = clients == mControlClients ? Handle(line) : HandleLearner(line);
                        if (reply != null)
                        {
                            Write(client, reply);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The session ends with its socket.
            }
            finally
            {
                lock (mLock)
                {
                    clients.Remove(client);
                }

                client.Close();
            }
        }

        private string HandleLearner(string line)
        {
            if (line.Length == 2 && line[0] == 'e' && line[1] >= '1' && line[1] <= '4')
            {
                LearnerDelay = line[1] - '0';
            }

            return null;
        }

        private string Handle(string line)
        {
            CommandReceived?.Invoke(line);
            var fields = line.Split(',');
            switch (fields[0])
            {
                case "getdevices":
                    return string.Concat(Modules.Select(m => "device," + m.Module + "," + m.Count + " " + m.Type + "\r")) + "endlistdevices\r";
                case "getversion":
                    return fields.Length > 1 && Modules.Any(m => m.Module.ToString() == fields[1]) ? "version," + fields[1] + ",3.2-12\r" : "unknowncommand 2\r";
                case "sendir":
                    return SendIR(fields, line);
                case "stopir":
                    return fields.Length > 1 ? "stopir," + fields[1] + "\r" : "unknowncommand 4\r";
                case "setstate":
                {
                    var error = Check(fields, 3, "RELAY", 11, out var address);
                    if (error != null)
                    {
                        return error;
                    }

                    if (fields[2] != "0" && fields[2] != "1")
                    {
                        return "unknowncommand 14\r";
                    }

                    lock (mLock)
                    {
                        mStates[address] = fields[2] == "1";
                    }

                    return "state," + address + "," + fields[2] + "\r";
                }
                case "getstate":
                {
                    var error = Check(fields, 2, null, 13, out var address);
                    if (error != null)
                    {
                        return error;
                    }

                    return "state," + address + "," + (GetStateOf(address) ? "1" : "0") + "\r";
                }
                default:
                    return "unknowncommand 14\r";
            }
        }

        private string SendIR(string[] fields, string line)
        {
            var error = Check(fields, 7, "IR", 21, out var address);
            if (error != null)
            {
                return error;
            }

            // Offset counts single transitions from 1 and must start an on/off pair; the pulses come in pairs.
            if (!int.TryParse(fields[5], out var offset) || offset % 2 == 0)
            {
                return "unknowncommand 8\r";
            }

            var pulses = fields.Length - 6;
            if (pulses % 2 != 0 || fields.Skip(2).Any(f => !int.TryParse(f, out _)))
            {
                return "unknowncommand 10\r";
            }

            lock (mLock)
            {
                mSent.Add(line);
            }

            return "completeir," + address + "," + fields[2] + "\r";
        }

        /// <summary>
        /// Checks the "m:c" address of a command (fields at least <paramref name="minFields"/>): an
        /// unknown module or connector, or a module of another type (null type: relays and sensors),
        /// gives its unknowncommand reply.
        /// </summary>
        private static string Check(string[] fields, int minFields, string type, int wrongType, out string address)
        {
            address = fields.Length > 1 ? fields[1] : "";
            var parts = address.Split(':');
            if (fields.Length < minFields || parts.Length != 2 || !int.TryParse(parts[0], out var module) || !int.TryParse(parts[1], out var connector))
            {
                return "unknowncommand 14\r";
            }

            var found = Modules.FirstOrDefault(m => m.Module == module);
            if (found.Type == null)
            {
                return "unknowncommand 3\r";
            }

            if (connector < 1 || connector > found.Count)
            {
                return "unknowncommand 4\r";
            }

            var matches = type == null ? found.Type != "IR" : found.Type == type;
            return matches ? null : "unknowncommand " + wrongType + "\r";
        }

        private bool GetStateOf(string address)
        {
            lock (mLock)
            {
                return mStates.TryGetValue(address, out var state) && state;
            }
        }

        private void Broadcast(List<TcpClient> clients, string text)
        {
            TcpClient[] targets;
            lock (mLock)
            {
                targets = clients.ToArray();
            }

            foreach (var client in targets)
            {
                Write(client, text);
            }
        }

        private static void Write(TcpClient client, string text)
        {
            try
            {
                var bytes = Encoding.ASCII.GetBytes(text);
                client.GetStream().Write(bytes, 0, bytes.Length);
            }
            catch (Exception)
            {
                // A dropped client misses the line.
            }
        }
    }
}
