// Stand-in for: a Modbus TCP device (a gateway with several slaves), reached by 027 RenriLia.Modbus.
// What it does: listens on address:port and answers MBAP frames for its unit ids, each with 100 coils,
// discrete inputs, holding registers and input registers (addresses 0-99), all zero at start. Functions
// 1-4 read, 5/6 write one coil/register, 15/16 write several, 23 writes then reads registers; the tables
// keep what is written. An address outside a table gets exception 2 (illegal data address), another
// function exception 1, an unknown unit id exception 11 (gateway target failed to respond).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Modbus.StandIn
{
    /// <summary>The Modbus TCP stand-in.</summary>
    public sealed class ModbusServer : IDisposable
    {
        public const int TableSize = 100;

        /// <summary>The tables of one unit id.</summary>
        public sealed class Unit
        {
            public readonly bool[] Coils = new bool[TableSize];
            public readonly bool[] Inputs = new bool[TableSize];
            public readonly ushort[] HoldingRegisters = new ushort[TableSize];
            public readonly ushort[] InputRegisters = new ushort[TableSize];
        }

        private readonly TcpListener mListener;
        private readonly Dictionary<byte, Unit> mUnits = new Dictionary<byte, Unit>();
        private readonly List<TcpClient> mClients = new List<TcpClient>();
        private readonly List<string> mRequests = new List<string>();
        private volatile bool mRunning;

        public ModbusServer(IPAddress address, int port, params byte[] unitIds)
        {
            mListener = new TcpListener(address, port);
            foreach (var id in unitIds)
            {
                mUnits[id] = new Unit();
            }
        }

        public int Port => ((IPEndPoint)mListener.LocalEndpoint).Port;

        /// <summary>Lock on the server while changing a unit's tables from outside.</summary>
        public Unit this[byte unitId] => mUnits[unitId];

        /// <summary>Every request received, as "unit:function:address".</summary>
        public string[] Requests
        {
            get { lock (this) return mRequests.ToArray(); }
        }

        public void Start()
        {
            mListener.Start();
            mRunning = true;
            new Thread(AcceptLoop) { IsBackground = true, Name = "Modbus accept" }.Start();
        }

        public void Dispose()
        {
            mRunning = false;
            mListener.Stop();
            lock (mClients)
            {
                foreach (var client in mClients) client.Close();
                mClients.Clear();
            }
        }

        private void AcceptLoop()
        {
            while (mRunning)
            {
                TcpClient client;
                try
                {
                    client = mListener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }

                lock (mClients) mClients.Add(client);
                new Thread(() => Serve(client)) { IsBackground = true, Name = "Modbus session" }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                var stream = client.GetStream();
                var header = new byte[7];
                while (ReadFully(stream, header, 7))
                {
                    int length = (header[4] << 8) | header[5];
                    if (header[2] != 0 || header[3] != 0 || length < 2) return;
                    var pdu = new byte[length - 1];
                    if (!ReadFully(stream, pdu, pdu.Length)) return;
                    var reply = Handle(header[6], pdu);
                    var frame = new byte[7 + reply.Length];
                    Array.Copy(header, frame, 4);
                    frame[4] = (byte)((reply.Length + 1) >> 8);
                    frame[5] = (byte)(reply.Length + 1);
                    frame[6] = header[6];
                    Array.Copy(reply, 0, frame, 7, reply.Length);
                    stream.Write(frame, 0, frame.Length);
                }
            }
            catch (Exception)
            {
                // The session ends with its socket.
            }
            finally
            {
                lock (mClients) mClients.Remove(client);
                client.Close();
            }
        }

        private static bool ReadFully(NetworkStream stream, byte[] buffer, int count)
        {
            int done = 0;
            while (done < count)
            {
                int read = stream.Read(buffer, done, count - done);
                if (read <= 0) return false;
                done += read;
            }

            return true;
        }

        /// <summary>The reply PDU to a request PDU for a unit.</summary>
        public byte[] Handle(byte unitId, byte[] pdu)
        {
            byte function = pdu[0];
            int address = pdu.Length >= 3 ? Word(pdu, 1) : -1;
            int count = pdu.Length >= 5 ? Word(pdu, 3) : 0;
            lock (this)
            {
                mRequests.Add($"{unitId}:{function}:{address}");
                if (!mUnits.TryGetValue(unitId, out var unit)) return Exception(function, 11);
                switch (function)
                {
                    case 1:
                    case 2:
                        if (!InRange(address, count)) return Exception(function, 2);
                        return ReadBits(function, function == 1 ? unit.Coils : unit.Inputs, address, count);
                    case 3:
                    case 4:
                        if (!InRange(address, count)) return Exception(function, 2);
                        return ReadWords(function, function == 3 ? unit.HoldingRegisters : unit.InputRegisters, address, count);
                    case 5:
                        if (!InRange(address, 1)) return Exception(function, 2);
                        if (count != 0xFF00 && count != 0) return Exception(function, 3);
                        unit.Coils[address] = count == 0xFF00;
                        return Echo(pdu);
                    case 6:
                        if (!InRange(address, 1)) return Exception(function, 2);
                        unit.HoldingRegisters[address] = (ushort)count;
                        return Echo(pdu);
                    case 15:
                        if (!InRange(address, count)) return Exception(function, 2);
                        // The byte count at pdu[5] is never compared with count. A PDU shorter
                        // than count needs throws here and ends the whole session through the
                        // catch in Serve, where a Modbus device answers exception 3 (illegal data
                        // value).
                        for (int i = 0; i < count; i++) unit.Coils[address + i] = (pdu[6 + i / 8] & (1 << (i % 8))) != 0;
                        return Echo(pdu);
                    case 16:
                        if (!InRange(address, count)) return Exception(function, 2);
                        // As with function 15, the byte count is not checked. Too few register
                        // bytes end the session instead of giving exception 3.
                        for (int i = 0; i < count; i++) unit.HoldingRegisters[address + i] = (ushort)Word(pdu, 6 + i * 2);
                        return Echo(pdu);
                    case 23:
                        int writeAddress = Word(pdu, 5), writeCount = Word(pdu, 7);
                        if (!InRange(address, count) || !InRange(writeAddress, writeCount)) return Exception(function, 2);
                        // The write is done before the read, so the read sees the new values when
                        // the two ranges overlap. The write byte count at pdu[9] is not checked
                        // against writeCount.
                        for (int i = 0; i < writeCount; i++) unit.HoldingRegisters[writeAddress + i] = (ushort)Word(pdu, 10 + i * 2);
                        return ReadWords(function, unit.HoldingRegisters, address, count);
                    default:
                        return Exception(function, 1);
                }
            }
        }

        private static bool InRange(int address, int count)
        {
            return address >= 0 && count >= 1 && address + count <= TableSize;
        }

        private static int Word(byte[] data, int index)
        {
            return (data[index] << 8) | data[index + 1];
        }

        private static byte[] Exception(byte function, byte code)
        {
            return new[] { (byte)(function | 0x80), code };
        }

        private static byte[] Echo(byte[] pdu)
        {
            var reply = new byte[5];
            Array.Copy(pdu, reply, 5);
            return reply;
        }

        private static byte[] ReadBits(byte function, bool[] table, int address, int count)
        {
            var reply = new byte[2 + (count + 7) / 8];
            reply[0] = function;
            reply[1] = (byte)((count + 7) / 8);
            for (int i = 0; i < count; i++)
            {
                if (table[address + i]) reply[2 + i / 8] |= (byte)(1 << (i % 8));
            }

            return reply;
        }

        private static byte[] ReadWords(byte function, ushort[] table, int address, int count)
        {
            var reply = new byte[2 + count * 2];
            reply[0] = function;
            reply[1] = (byte)(count * 2);
            for (int i = 0; i < count; i++)
            {
                reply[2 + i * 2] = (byte)(table[address + i] >> 8);
                reply[3 + i * 2] = (byte)table[address + i];
            }

            return reply;
        }
    }
}
