/*
 * UDP transport for a BasicDevice: it takes the remote address, remote port and local port from
 * the device, queues each BasicQueueItem with the base client, and hands every received datagram
 * to the device's OnMessageReceived.
 */
using BOSCommon.Drivers;
using RenriLia.Basic.Driver.Common;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace RenriLia.Basic.Driver
{
    public class BasicUDPDriver : BOSUdpClient, IBasicDriver
    {
        readonly BasicDevice mDevice;

        public BasicUDPDriver(BasicDevice device) : base(
            device,
            device.RemoteIP,
            device.RemotePort,
            device.LocalPort,
            AddressFamily.InterNetwork)
        {
            mDevice = device;
        }

        public override Task StartAsync()
        {
            // UDP has no handshake, so starting just reports the connection as established.
            ConnectionEstablished();
            return Task.CompletedTask;
        }

        public override Task StopAsync()
        {
            return Task.CompletedTask;
        }

        public void SendCommand(BasicQueueItem data)
        {
            Enqueue(data);
        }

        public override Task OnReceiveAsync(byte[] response, int length, IPEndPoint senderAddress)
        {
            mDevice.OnMessageReceived(response);
            return Task.CompletedTask;
        }
    }
}
