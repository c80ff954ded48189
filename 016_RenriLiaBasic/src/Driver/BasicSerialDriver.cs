/*
 * Connects a BasicDevice to the shared serial client. The port settings are copied from the device
 * when the driver is constructed. StartAsync installs a line parser built from the device's hex
 * EndLine, outgoing items go to the base queue, and each parsed chunk is handed back to the
 * device.
 */
namespace RenriLia.Basic.Driver
{
    using System.Threading.Tasks;
    using RenriLia.Basic.Driver.Common;

    public class BasicSerialDriver : BOSCommon.Drivers.BOSSerialClient, Common.IBasicDriver
    {
        private readonly BasicDevice mDevice;

        public BasicSerialDriver(BasicDevice basicDevice) : base(basicDevice, basicDevice.SerialPort, basicDevice.BaudRate, basicDevice.DataBits, basicDevice.Parity, basicDevice.StopBits, basicDevice.Handshake)
        {           
            mDevice = basicDevice;
        }

        public void SendCommand(BasicQueueItem data)
        {
            Enqueue(data);
        }

        public override Task StartAsync()
        {
            // Unlike the TCP driver, the parser is built even when EndLine is blank.
            Parser = new BOSCommon.Drivers.Parsers.LineParser(RenriLia.Basic.Common.StringHelper.StringToByteArray(mDevice.EndLine));
            ConnectionEstablished();

            return Task.CompletedTask;
        }

        public override Task StopAsync()
        {
            // No driver-specific cleanup is done on stop.
            return Task.CompletedTask;
        }

        public override Task OnReceiveAsync(byte[] data)
        {
            mDevice.OnMessageReceived(data);

            return Task.CompletedTask;
        }
    }
}
