/*
 * Sends and receives Modbus frames over a serial port in RTU form. GetBytes strips the first six
 * bytes of each packet, and six zero bytes are added back in front of each reply so ModbusDriver
 * reads one layout for every transport. On start it installs the RTU packet parser before starting
 * the driver's read loop and reporting the connection.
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
    internal class ModbusRTU : BOSSerialClient, IModbusDriver
    {
        private readonly ModbusDriver mDriver;
        public Modbus Modbus { get; }
        /// <summary>
        /// Uses the device's CommandDelay as the pause between writes.
        /// </summary>
        public override int WriteDelay => Modbus.CommandDelay;

        public ModbusRTU(Modbus modbus, ModbusDriver driver) : base(modbus, modbus.SerialPort, modbus.BaudRate, modbus.DataBits, modbus.Parity,modbus.StopBits, modbus.Handshake)
        {
            Modbus = modbus;
            mDriver = driver;
        }

        public override Task StartAsync()
        {
            // The parser is set before ConnectionEstablished, so the first received bytes are
            // already split into frames.
            Parser = new ModbusRTUPacketParser();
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
            // Keeps every byte after offset 6, so a 14-byte packet becomes 8 bytes.
            byte[] data = new byte[bytes.Length - 6];
            Array.Copy(bytes, 6, data, 0, bytes.Length - 6);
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
            // A 5-byte frame becomes 11 bytes, with the payload starting at index 6.
            byte[] rtuData = new byte[data.Length + 6];
            Array.Copy(data, 0, rtuData, 6, data.Length);
            await mDriver.DataReceivedAsync(rtuData);
        }

        Task IModbusDriver.ResumeAsync() => ResumeAsync();

        Task IModbusDriver.WaitQueueEmptyAsync(CancellationToken cancelToken) => WaitQueueEmptyAsync(cancelToken);
    }
}
