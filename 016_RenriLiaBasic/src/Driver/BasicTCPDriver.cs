/*
 * Connects a BasicDevice to the shared TCP client at the device's IPAddress and Port. StartAsync
 * optionally installs a line parser built from the hex EndLine, SendCommand queues items on the
 * base client, and received data is handed back to the device.
 */
using BOSCommon.Drivers.Common;
using BOSCommon.Node.Common;
using RenriLia.Basic.Driver.Common;
using System.Threading.Tasks;

namespace RenriLia.Basic.Driver
{
    public class BasicTCPDriver : BOSCommon.Drivers.BOSTcpClient, Common.IBasicDriver
    {
        private readonly BasicDevice mDevice;

        public BasicTCPDriver(BasicDevice device) : base(device, device.IPAddress, device.Port)
        {           
            mDevice = device;
        }


        public void SendCommand(BasicQueueItem data)
        {
            Enqueue(data);
        }

        public override Task StartAsync()
        {
            // With a blank EndLine no LineParser is assigned, so the base client's Parser is left
            // as it was.
            if (!string.IsNullOrWhiteSpace(mDevice.EndLine))
            {
                Parser = new BOSCommon.Drivers.Parsers.LineParser(RenriLia.Basic.Common.StringHelper.StringToByteArray(mDevice.EndLine));
            }

            ConnectionEstablished();

            return Task.CompletedTask;
        }

        public override Task StopAsync()
        {
            return Task.CompletedTask;
        }

        public override Task OnReceiveAsync(byte[] response)
        {
            mDevice.OnMessageReceived(response);

            return Task.CompletedTask;
        }

    }
}
