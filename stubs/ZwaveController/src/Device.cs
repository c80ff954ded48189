// A Z-Wave device of the controller stand-in (stubs/ZwaveController): no radio, only the command
// classes it answers (Basic, Binary Switch, Multilevel Switch, Multilevel Sensor, Version,
// Manufacturer Specific, Configuration) and the state their Set commands leave, which their Get commands report.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace ZwaveController.StandIn
{
    public sealed class Device
    {
        private readonly Dictionary<byte, byte> mVersions;

        /// <param name="classes">Command class and its version, in pairs.</param>
        public Device(byte id, byte generic, byte specific, params byte[] classes)
        {
            Id = id;
            Generic = generic;
            Specific = specific;
            mVersions = Enumerable.Range(0, classes.Length / 2).ToDictionary(i => classes[2 * i], i => classes[2 * i + 1]);
            mVersions[0x20] = 1;
        }

        /// <summary>A binary switch (node 2 when included).</summary>
        public static Device BinarySwitch(byte id) => new Device(id, 0x10, 0x01, 0x25, 1, 0x86, 2, 0x72, 1, 0x70, 1);

        /// <summary>A dimmer (multilevel switch, version 3).</summary>
        public static Device Dimmer(byte id) => new Device(id, 0x11, 0x01, 0x26, 3, 0x86, 2);

        /// <summary>A temperature sensor (multilevel sensor, version 5).</summary>
        public static Device Thermometer(byte id) => new Device(id, 0x21, 0x01, 0x31, 5, 0x86, 2);

        public byte Id { get; set; }

        /// <summary>Routing slave.</summary>
        public byte Basic => 0x04;

        public byte Generic { get; }

        public byte Specific { get; }

        /// <summary>The command classes of its node information frame.</summary>
        public byte[] Classes => mVersions.Keys.Where(c => c != 0x20).ToArray();

        /// <summary>Switch level: 0 off, 1-99 dimmed, 0xFF on (a binary switch keeps 0 or 0xFF).</summary>
        public byte Level { get; set; }

        /// <summary>Temperature in tenths of a degree Celsius.</summary>
        public short Temperature { get; set; } = 215;

        /// <summary>False: sent frames get no acknowledgement from it (transmit status "no ack").</summary>
        public bool Reachable { get; set; } = true;

        /// <summary>Configuration parameters: number to size and value.</summary>
        public ConcurrentDictionary<byte, (byte Size, int Value)> Parameters { get; } = new ConcurrentDictionary<byte, (byte, int)>();

        /// <summary>Commands received over the air (class, command, parameters).</summary>
        public ConcurrentQueue<byte[]> Received { get; } = new ConcurrentQueue<byte[]>();

        /// <summary>The node information: basic, generic, specific class, then the command classes.</summary>
        public byte[] NodeInfo() => new[] { Basic, Generic, Specific }.Concat(Classes).ToArray();

        /// <summary>Takes a command; the report it answers (class, command, values) or null.</summary>
        public byte[] Handle(byte[] command)
        {
            Received.Enqueue(command);
            if (command.Length < 2 || !mVersions.ContainsKey(command[0]))
            {
                return null;
            }

            byte value = command.Length > 2 ? command[2] : (byte)0;
            switch ((command[0] << 8) | command[1])
            {
                case 0x2001:
                case 0x2501:
                case 0x2601:
                    // Basic and switch Set: 0 off, 0xFF on (the last level), 1-99 a level.
                    Level = mVersions.ContainsKey(0x26) ? (byte)(value == 0xFF ? 99 : Math.Min(value, (byte)99)) : (byte)(value == 0 ? 0 : 0xFF);
                    return null;
                case 0x2002:
                case 0x2502:
                case 0x2602:
                    return new byte[] { command[0], 0x03, Level };
                case 0x2606 when mVersions[0x26] >= 3:
                    // Supported (version 3 on; older devices ignore it): primary switch type down/up, no secondary switch.
                    return new byte[] { 0x26, 0x07, 0x02, 0x00 };
                case 0x3101:
                    // Supported sensor types: air temperature.
                    return new byte[] { 0x31, 0x02, 0x01 };
                case 0x3104:
                    return TemperatureReport();
                case 0x8611:
                    // Library type, protocol 4.05, application 1.00.
                    return new byte[] { 0x86, 0x12, 0x03, 0x04, 0x05, 0x01, 0x00 };
                case 0x8613:
                    return new byte[] { 0x86, 0x14, value, mVersions.TryGetValue(value, out byte version) ? version : (byte)0 };
                case 0x7004:
                    // Parameter, size (1, 2 or 4), the value most significant byte first.
                    Parameters[value] = ((byte)(command[3] & 0x07), command.Skip(4).Take(command[3] & 0x07).Aggregate(0, (v, b) => (v << 8) | b));
                    return null;
                case 0x7005:
                    (byte size, int number) = Parameters.TryGetValue(value, out var parameter) ? parameter : ((byte)1, 0);
                    return new byte[] { 0x70, 0x06, value, size }.Concat(Enumerable.Range(0, size).Select(i => (byte)(number >> (8 * (size - 1 - i))))).ToArray();
                case 0x7204:
                    // Manufacturer 0x0102, product type 0x0001, product 0x0001.
                    return new byte[] { 0x72, 0x05, 0x01, 0x02, 0x00, 0x01, 0x00, 0x01 };
                default:
                    return null;
            }
        }

        /// <summary>Sensor report: air temperature, precision 1, Celsius, two bytes.</summary>
        public byte[] TemperatureReport() => new byte[] { 0x31, 0x05, 0x01, 0x22, (byte)(Temperature >> 8), (byte)Temperature };
    }
}
