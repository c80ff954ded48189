// Stand-in for a DSC alarm panel behind its IT100 serial interface. It is no panel: it opens a
// pseudo-terminal (Linux openpt), whose slave path is the "serial port" to set as the DSC node's COM
// Port, and speaks the IT100 protocol: ASCII lines of a three-digit command, its data, two hex digits
// of the byte sum (mod 256) and CR LF. Each command is answered 500 (acknowledged) or 501 (bad
// checksum); labels (570), status (609/610, 650/651/652), arming (656, 652), disarming (655) and a
// wrong code (670) follow from the partition and zone state it keeps. A pushed zone alarm sends 601
// and 654 (partition in alarm); the disarm that ends it sends 655 and 602 (zone alarm restored).
// Nothing leaves the machine.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using StandIns;

namespace DSC.StandIn
{
    /// <summary>The IT100 on a pseudo-terminal with one partition and three zones.</summary>
    public sealed class IT100 : IDisposable
    {
        private readonly object mWriteLock = new object();
        private readonly PseudoTerminal mPty = new PseudoTerminal();
        private readonly StringBuilder mLine = new StringBuilder();
        private readonly HashSet<int> mAlarmZones = new HashSet<int>();
        private volatile bool mDisposed;

        /// <param name="userCode">The four-digit code that arms and disarms (sent padded to six digits).</param>
        public IT100(string userCode)
        {
            UserCode = userCode;
            new Thread(ReadLoop) { IsBackground = true, Name = "IT100 stand-in" }.Start();
        }

        public string SlavePath => mPty.SlavePath;

        public string UserCode { get; }

        /// <summary>Zone labels by number (1-64).</summary>
        public Dictionary<int, string> ZoneLabels { get; } = new Dictionary<int, string> { [1] = "Front Door", [2] = "Hall Motion", [3] = "Kitchen Window" };

        /// <summary>Open zones.</summary>
        public HashSet<int> OpenZones { get; } = new HashSet<int>();

        /// <summary>Partition labels by number (1-8).</summary>
        public Dictionary<int, string> PartitionLabels { get; } = new Dictionary<int, string> { [1] = "House" };

        /// <summary>Armed partitions and their mode (0 away, 1 stay, 2 away without entry delay).</summary>
        public ConcurrentDictionary<int, int> Armed { get; } = new ConcurrentDictionary<int, int>();

        /// <summary>Every line received, in order (checksum included).</summary>
        public ConcurrentQueue<string> Commands { get; } = new ConcurrentQueue<string>();

        /// <summary>Two hex digits (upper case) of the byte sum of the text, mod 256.</summary>
        public static string Checksum(string text)
        {
            return (Encoding.ASCII.GetBytes(text).Sum(b => b) % 256).ToString("X2");
        }

        /// <summary>Opens or restores a zone (609/610) and reports its partition ready or not (650/651).</summary>
        public void SetZone(int zone, bool open)
        {
            lock (OpenZones)
            {
                if (open) OpenZones.Add(zone); else OpenZones.Remove(zone);
            }

            Send((open ? "609" : "610") + zone.ToString("D3"));
            foreach (int partition in PartitionLabels.Keys.Where(p => !Armed.ContainsKey(p)))
            {
                Send(ReadyState(partition));
            }
        }

        /// <summary>Puts a zone of partition 1 in alarm (601) and the partition with it (654).</summary>
        public void Alarm(int zone)
        {
            lock (mAlarmZones)
            {
                mAlarmZones.Add(zone);
            }

            Send("6011" + zone.ToString("D3"));
            Send("6541");
        }

        /// <summary>Sends a line as it is, followed by CR LF (e.g. one with a wrong checksum).</summary>
        public void SendRaw(string line)
        {
            Write(line + "\r\n");
        }

        public void Dispose()
        {
            mDisposed = true;
            mPty.Dispose();
        }

        private void ReadLoop()
        {
            byte[] buffer = new byte[1024];
            while (!mDisposed)
            {
                int read = mPty.Read(buffer);
                if (read <= 0)
                {
                    Thread.Sleep(50);
                    continue;
                }

                foreach (char c in Encoding.ASCII.GetString(buffer, 0, read))
                {
                    if (c == '\n')
                    {
                        string line = mLine.ToString().TrimEnd('\r');
                        mLine.Clear();
                        if (line.Length > 0)
                        {
                            Commands.Enqueue(line);
                            Answer(line);
                        }
                    }
                    else
                    {
                        mLine.Append(c);
                    }
                }
            }
        }

        private void Answer(string line)
        {
            if (line.Length < 5 || Checksum(line.Substring(0, line.Length - 2)) != line.Substring(line.Length - 2))
            {
                Send("501");
                return;
            }

            string command = line.Substring(0, 3);
            string data = line.Substring(3, line.Length - 5);
            Send("500" + command);
            int partition = data.Length > 0 && char.IsDigit(data[0]) ? data[0] - '0' : 0;
            string code = data.Length >= 5 ? data.Substring(1) : string.Empty;
            switch (command)
            {
                case "001":
                    foreach (int zone in ZoneLabels.Keys)
                    {
                        Send((IsOpen(zone) ? "609" : "610") + zone.ToString("D3"));
                    }

                    foreach (int p in PartitionLabels.Keys)
                    {
                        Send(Armed.TryGetValue(p, out int mode) ? "652" + p + mode : ReadyState(p));
                    }

                    break;
                case "002":
                    foreach (var zone in ZoneLabels)
                    {
                        Send("570" + zone.Key.ToString("D3") + zone.Value.PadRight(32));
                    }

                    foreach (var p in PartitionLabels)
                    {
                        Send("570" + (100 + p.Key) + p.Value.PadRight(32));
                    }

                    break;
                case "030":
                case "031":
                case "032":
                    Arm(partition, command[2] - '0', "656");
                    break;
                case "033":
                    if (IsUserCode(code)) Arm(partition, 0, "656"); else Send("670" + partition);
                    break;
                case "040":
                    if (!IsUserCode(code))
                    {
                        Send("670" + partition);
                    }
                    else if (Armed.TryRemove(partition, out _) | (partition == 1 && mAlarmZones.Count > 0))
                    {
                        Send("655" + partition);
                        lock (mAlarmZones)
                        {
                            foreach (int zone in mAlarmZones)
                            {
                                Send("602" + partition + zone.ToString("D3"));
                            }

                            mAlarmZones.Clear();
                        }
                    }
                    else
                    {
                        Send("502023"); // system not armed
                    }

                    break;
                case "060":
                    // 1 fire, 2 auxiliary (ambulance), 3 panic (police): the key's alarm.
                    Send(partition == 1 ? "621" : partition == 2 ? "623" : "625");
                    break;
                case "080":
                    Send("580" + data);
                    break;
            }
        }

        private void Arm(int partition, int mode, string exitDelay)
        {
            if (!PartitionLabels.ContainsKey(partition))
            {
                Send("502021"); // partition out of bounds
                return;
            }

            Send(exitDelay + partition);
            Armed[partition] = mode;
            Send("652" + partition + mode);
        }

        private bool IsUserCode(string code)
        {
            // Six digits: a four-digit code padded with "00".
            return code == UserCode + "00" || code == UserCode;
        }

        private bool IsOpen(int zone)
        {
            lock (OpenZones)
            {
                return OpenZones.Contains(zone);
            }
        }

        private string ReadyState(int partition)
        {
            lock (OpenZones)
            {
                return (OpenZones.Count == 0 ? "650" : "651") + partition;
            }
        }

        private void Send(string message)
        {
            SendRaw(message + Checksum(message));
        }

        private void Write(string text)
        {
            byte[] data = Encoding.ASCII.GetBytes(text);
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
