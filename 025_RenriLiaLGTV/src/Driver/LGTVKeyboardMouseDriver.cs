/*
 * A second WebSocket connection that carries button presses as line-based text rather than JSON.
 * Start and stop do nothing. SendKey queues each press without ack, and a received message only
 * acknowledges the last packet when that packet is an ack item.
 */
using BOSCommon.Drivers;
using BOSCommon.Drivers.Common;
using BOSCommon.Node.Common;
using System;
using System.Text;
using System.Threading.Tasks;
using RenriLia.LGTV.Driver.Common;

namespace RenriLia.LGTV.Driver
{
    internal class LGTVKeyboardMouseDriver : BOSWebSocketClient
    {
        public LGTVKeyboardMouseDriver(LGTV device, string webSocketUrl) : base(device, webSocketUrl)
        {
        }

        public override Task StartAsync()
        {
            return Task.CompletedTask;
        }

        public override Task StopAsync()
        {
            return Task.CompletedTask;
        }

        public void SendKey(string key)
        {
            // For HOME this gives type:button and name:HOME lines followed by a blank line that
            // ends the message.
            var cmd = "type:button\nname:" + key + "\n\n";
            Enqueue(new LGTVQueueItem("SendKey", Encoding.ASCII.GetBytes(cmd)));
        }

        public override async Task OnReceiveAsync(byte[] data)
        {
            var item = await GetLastPacketAsync() as LGTVQueueItemAck;
            if (item != null) await item.OnAckAsync();
        }
    }
}
