// Stand-in for a Paradox alarm panel behind its PRT3 serial module (ASCII lines ending in CR). It is
// no panel: it opens a pseudo-terminal (Linux openpt), whose slave path is the "serial port" to set
// as the Paradox node's COM Port. It keeps each area's arm state and alarm and each zone's state,
// answers area/zone status (RA/RZ), arm/quick arm/disarm (AA/AQ/AD, the user code checked),
// panics (PE/PM/PF), smoke reset and labels, and sends zone open/close events (G001/G000).
// Nothing leaves the machine.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using StandIns;

namespace ParadoxPRT3.StandIn
{
    /// <summary>The panel on a pseudo-terminal; usable in-process by tests or from <see cref="Program"/>.</summary>
    public sealed class PRT3StandIn : IDisposable
    {
        private readonly Dictionary<int, char> mArm = new Dictionary<int, char>();
        private readonly HashSet<int> mAlarm = new HashSet<int>();
        private readonly HashSet<int> mZoneAlarm = new HashSet<int>();
        private readonly Dictionary<int, (char State, int Area)> mZones = new Dictionary<int, (char, int)>();
        private readonly object mLock = new object();
        private readonly PseudoTerminal mPty = new PseudoTerminal();
        private readonly StringBuilder mLine = new StringBuilder();
        private volatile bool mDisposed;

        /// <param name="userCode">The one user code the panel accepts.</param>
        public PRT3StandIn(string userCode = "1234")
        {
            UserCode = userCode;
            new Thread(ReadLoop) { IsBackground = true, Name = "PRT3 stand-in" }.Start();
        }

        /// <summary>The serial port the driver opens (e.g. /dev/pts/3).</summary>
        public string SlavePath => mPty.SlavePath;

        public string UserCode { get; }

        /// <summary>Every command line received, in order.</summary>
        public ConcurrentQueue<string> Commands { get; } = new ConcurrentQueue<string>();

        /// <summary>The area's arm letter: D disarmed, A armed, F force, S stay, I instant.</summary>
        public char ArmState(int area)
        {
            lock (mLock)
            {
                return mArm.TryGetValue(area, out char state) ? state : 'D';
            }
        }

        /// <summary>Opens (or closes) a zone of an area and sends the event, as a detector does.</summary>
        public void SetZone(int zone, int area, bool open)
        {
            lock (mLock)
            {
                mZones[zone] = (open ? 'O' : 'C', area);
            }

            Write($"G{(open ? 1 : 0):000}N{zone:000}A{area:000}");
        }

        /// <summary>Puts an area in alarm from one of its zones and sends the event.</summary>
        public void Alarm(int zone, int area)
        {
            lock (mLock)
            {
                mAlarm.Add(area);
                mZoneAlarm.Add(zone);
            }

            Write($"G024N{zone:000}A{area:000}");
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
                    if (mDisposed)
                    {
                        return;
                    }

                    Thread.Sleep(50);
                    continue;
                }

                foreach (char c in Encoding.ASCII.GetString(buffer, 0, read))
                {
                    if (c == '\r' || c == '\n')
                    {
                        string line = mLine.ToString();
                        mLine.Clear();
                        if (line.Length > 0)
                        {
                            Commands.Enqueue(line);
                            Write(Answer(line));
                        }
                    }
                    else
                    {
                        mLine.Append(c);
                    }
                }
            }
        }

        private string Answer(string line)
        {
            if (line.Length < 5 || !int.TryParse(line.Substring(2, 3), out int number))
            {
                return line + "&fail";
            }

            string head = line.Substring(0, 5);
            string rest = line.Substring(5);
            lock (mLock)
            {
                switch (line.Substring(0, 2))
                {
                    case "RA":
                        bool ready = true;
                        foreach (var zone in mZones.Values)
                        {
                            ready &= zone.Area != number || zone.State == 'C';
                        }

                        // arm state, zone in memory, trouble, not ready, in programming, in alarm, strobe
                        return head + ArmStateLocked(number) + "OO" + (ready ? 'O' : 'N') + "O" + (mAlarm.Contains(number) ? 'A' : 'O') + "O";
                    case "RZ":
                        var state = mZones.TryGetValue(number, out var z) ? z.State : 'C';
                        // state, in alarm, fire alarm, supervision lost, low battery
                        return head + state + (mZoneAlarm.Contains(number) ? 'A' : 'O') + "OOO";
                    case "AA" when rest.Length > 1 && rest.Substring(1).Trim() == UserCode:
                    case "AQ" when rest.Length == 1:
                        mArm[number] = rest[0];
                        return head + "&ok";
                    case "AD" when rest == UserCode:
                        mArm[number] = 'D';
                        mAlarm.Remove(number);
                        mZoneAlarm.RemoveWhere(zone => mZones.TryGetValue(zone, out var z) && z.Area == number);
                        return head + "&ok";
                    case "PE":
                    case "PM":
                    case "PF":
                        mAlarm.Add(number);
                        return head + "&ok";
                    case "ZL":
                        return head + $"Zone {number:000}".PadRight(16);
                    case "AL":
                        return head + $"Area {number:000}".PadRight(16);
                    case "UL":
                        return head + $"User {number:000}".PadRight(16);
                    case "SR":
                    case "VO":
                    case "VC":
                    case "UK":
                        return head + "&ok";
                    default:
                        return head + "&fail";
                }
            }
        }

        private char ArmStateLocked(int area) => mArm.TryGetValue(area, out char state) ? state : 'D';

        private void Write(string line)
        {
            byte[] data = Encoding.ASCII.GetBytes(line + "\r");
            lock (mPty)
            {
                if (!mDisposed)
                {
                    mPty.Write(data);
                }
            }
        }
    }
}
