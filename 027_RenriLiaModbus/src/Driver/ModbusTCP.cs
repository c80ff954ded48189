/*
 * Sends and receives Modbus frames over TCP to the device's IP and port. Packets lose their last
 * two bytes before sending, and replies are passed to ModbusDriver unchanged. On start it installs
 * the TCP packet parser, starts the driver's read loop and reports the connection.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Drivers;
using BOSCommon.Drivers.Common;
using RenriLia.Modbus.Common;
using RenriLia.Modbus.Driver.Common;
using RenriLia.Modbus.Driver.Parsers;

namespace RenriLia.Modbus.Driver
{
    internal class ModbusTCP : BOSTcpClient, IModbusDriver
    {
        private readonly ModbusDriver mDriver;

        public Modbus Modbus { get; }

        public override int WriteDelay => Modbus.CommandDelay;

        public ModbusTCP(Modbus modbus, ModbusDriver driver) : base(modbus, modbus.IP, modbus.Port)
        {
            Modbus = modbus;
            mDriver = driver;
        }

        public override Task StartAsync()
        {
            // The parser is set before ConnectionEstablished, so incoming bytes are framed from
            // the first reply.
            Parser = new ModbusTCPPacketParser();
            mDriver.OnConnected();
            ConnectionEstablished();
            return Task.CompletedTask;
        }

        public override async Task StopAsync()
        {
            await mDriver.OnDisconnectedAsync();
        }

        public void OnSent(ModbusQueueItem item)
        {
            mDriver.OnSent(item);
        }

        public byte[] GetBytes(byte[] bytes)
        {
            // Keeps all but the last two bytes, so a 16-byte packet becomes 14 bytes.
            byte[] data = new byte[bytes.Length - 2];
            Array.Copy(bytes, 0, data, 0, bytes.Length - 2);
            return data;
        }

        protected override bool OneSenderAtATime
        {
            get { return true; }
        }

        public void SendCommand(ModbusQueueItem modbusQueueItem)
        {
            Enqueue(modbusQueueItem);
        }

        public override async Task OnReceiveAsync(byte[] data)
        {
            // Not padded like the serial replies, because the reply already starts with the
            // six-byte prefix that DataReceivedAsync expects.
            await mDriver.DataReceivedAsync(data);
        }

        Task IModbusDriver.ResumeAsync() => ResumeAsync();

        Task IModbusDriver.WaitQueueEmptyAsync(CancellationToken cancelToken) => WaitQueueEmptyAsync(cancelToken);
    }
}
