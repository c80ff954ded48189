/*
 * Websocket transport for a BasicDevice at its WebsocketAddress; sends go through the base
 * client's queue and each received message is passed to the device's OnMessageReceived.
 */
using BOSCommon.Drivers;
using RenriLia.Basic.Driver.Common;
using System.Threading.Tasks;

namespace RenriLia.Basic.Driver
{
    internal class BasicWebsocketDriver : BOSWebSocketClient, IBasicDriver
    {
        readonly BasicDevice mDevice;

        public BasicWebsocketDriver(BasicDevice device) : base(device, device.WebsocketAddress)
        {
            mDevice = device;
        }

        public void SendCommand(BasicQueueItem data)
        {
            Enqueue(data);
        }

        public override Task StartAsync()
        {
            // Start reports the connection established at once and returns a completed task; Stop
            // does nothing.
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
