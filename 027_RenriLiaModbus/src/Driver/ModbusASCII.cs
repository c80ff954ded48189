/*
 * Sends and receives Modbus frames over a serial port in ASCII form. GetBytes trims each outgoing
 * packet built by ModbusDriver, hex-encodes it with an LRC and frames it with ':' and CR LF.
 * OnReceiveAsync unframes the incoming text, checks its LRC, turns it back into bytes and hands
 * them to ModbusDriver.DataReceivedAsync. Start and stop are forwarded to ModbusDriver, which runs
 * the cyclic read loop.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Drivers;
using BOSCommon.Drivers.Common;
using BOSCommon.Log.Data;
using RenriLia.Modbus.Common;
using RenriLia.Modbus.Driver.Common;

namespace RenriLia.Modbus.Driver
{
    internal class ModbusASCII : BOSSerialClient, IModbusDriver
    {
        private readonly ModbusDriver mDriver;
        public Modbus Modbus { get; }

        public ModbusASCII(Modbus modbus, ModbusDriver driver) : base(modbus, modbus.SerialPort, modbus.BaudRate, modbus.DataBits, modbus.Parity,
                   modbus.StopBits, modbus.Handshake)
        {
            Modbus = modbus;
            mDriver = driver;
        }

        public override Task StartAsync()
        {
            mDriver.OnConnected();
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

        /// <summary>
        /// Drops the first six and last two bytes, so a 16-byte packet keeps bytes 6 to 13. Each
        /// kept byte becomes two uppercase hex digits, and the LRC of the raw bytes is appended as
        /// two more.
        /// </summary>
        public byte[] GetBytes(byte[] bytes)
        {
            byte[] data = new byte[bytes.Length - 8];
            Array.Copy(bytes, 6, data, 0, bytes.Length - 8);
            string dataString = "";
            foreach (var d in data)
            {
                dataString += d.ToString("X2");
            }

            byte lrc = CalculateLRC(data);
            dataString += lrc.ToString("X2");
            return Encoding.ASCII.GetBytes(":" + dataString + "\r\n");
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
            string dataString = Encoding.ASCII.GetString(data);

            // Returns null when no ':' or no CR LF follows it, and such a reply is dropped
            // here, so a reply without framing never reaches DataReceivedAsync.
            string content = StringExtract(dataString, ":", "\r\n");
            if (content == null) return;
            // Content of odd length, or with a non-hex character, makes ToByteArray throw, and
            // nothing in this method catches it.
            byte[] dataBytes = ToByteArray(content);
            byte[] dataWithoutLRC = dataBytes.Take(dataBytes.Length - 1).ToArray(); // Remove the LRC byte to calculate
            byte lrc = CalculateLRC(dataWithoutLRC);
            byte dataLRC = dataBytes[^1];
            if (dataLRC != lrc)
            {
                Modbus.WriteDebug(DebugLogSourceType.Error, "LRC of received Modbus ASCII message is invalid.");
                return;
            }

            Modbus.WriteDebug(DebugLogSourceType.RawReceive, "Receive ASCII", dataWithoutLRC);

            // Six zero bytes go in front so the payload sits at offset 6, the offset GetBytes cut
            // from outgoing packets and the layout DataReceivedAsync reads.
            var rtuData = new byte[dataWithoutLRC.Length + 6];
            Array.Copy(dataWithoutLRC, 0, rtuData, 6, dataWithoutLRC.Length);

            await mDriver.DataReceivedAsync(rtuData);
        }

        private byte[] ToByteArray(string hexString)
        {
            int numberChars = hexString.Length;
            byte[] bytes = new byte[numberChars / 2];
            for (int i = 0; i < numberChars; i += 2)
            {
                bytes[i / 2] = Convert.ToByte(hexString.Substring(i, 2), 16);
            }

            return bytes;
        }

        private byte CalculateLRC(byte[] bytes)
        {
            // Subtracts each byte from zero and keeps the low eight bits. This is the two's
            // complement of the sum: bytes 0x01 and 0x03 give -4, which casts to 0xFC.
            return (byte) bytes.Aggregate(0, (current, t) => current - t);
        }

        private string StringExtract(string text, string startingString, string endString)
        {
            if (text == null) return null;
            try
            {
                if (text.IndexOf(startingString, StringComparison.Ordinal) == -1)
                    return null;

                var start = text.IndexOf(startingString, StringComparison.Ordinal) + startingString.Length;
                // Only the first ':' counts. With no CR LF after it, IndexOf gives -1, the length
                // goes negative, Substring throws and the catch returns null.
                int length = text.IndexOf(endString, start, StringComparison.Ordinal) - start;
                return text.Substring(start, length);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Both explicit interface members forward to the base serial client's methods of the same
        /// name.
        /// </summary>
        Task IModbusDriver.ResumeAsync() => ResumeAsync();

        Task IModbusDriver.WaitQueueEmptyAsync(CancellationToken cancelToken) => WaitQueueEmptyAsync(cancelToken);
    }
}
