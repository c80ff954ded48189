/*
 * Drives newer TVs over a WebSocket at the device's Url. SendKey serializes a ms.remote.control
 * JSON message naming the key and queues its ASCII bytes. A received message containing
 * ms.channel.connect marks the device connected and powered on, and stopping reports it off.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BOSCommon.Drivers;
using BOSCommon.Drivers.Common;
using RenriLia.SamsungTV.Common;
using RenriLia.SamsungTV;
using RenriLia.SamsungTV.Driver.Common;
using Newtonsoft.Json;

namespace RenriLia.SamsungTV.Driver;

public class SamsungTVWebSocketDriver : BOSWebSocketClient, ISamsungDriver
{
	private readonly SamsungTV mDevice;

	public SamsungTVWebSocketDriver(SamsungTV device) : base(device, device.Url)
	{
		mDevice = device;
	}

    public override Task StartAsync()
    {
        return Task.CompletedTask;
    }

    public override Task StopAsync()
    {
        // As the TCP driver's: a closed channel (the TV switched off) reports the TV as off.
        mDevice.UpdatePower(false);
        return Task.CompletedTask;
    }

    public void SendKey(Keycode keycode)
    {
	    // DataOfCmd carries the enum member name, and Option is sent as the JSON string "false".
	    var parameters = new Dictionary<object, object>
	    {
		    { "Cmd", "Click" },
		    { "DataOfCmd", Enum.GetName(typeof(Keycode), keycode) },
		    { "Option", "false" },
		    { "TypeOfRemote", "SendRemoteKey" }
	    };
	    var payload = new Dictionary<object, object>
	    {
		    { "method", "ms.remote.control" },
		    { "params", parameters }
	    };
	    var message = JsonConvert.SerializeObject(payload);
        
        Enqueue(new SamsungTVQueueItem(keycode.ToString(), System.Text.Encoding.ASCII.GetBytes(message)));
    }

    public override Task OnReceiveAsync(byte[] data)
    {
        var message = System.Text.Encoding.ASCII.GetString(data, 0, data.Length);
        // Messages are read as ASCII and matched by substring, so all others are ignored. A
        // repeated connect event only repeats the two updates, which UpdatePower absorbs when
        // power is already true.
        if (message.Contains("ms.channel.connect"))
        {
	        mDevice.ConnectionEstablished();
	        mDevice.UpdatePower(true);
        }

        return Task.CompletedTask;
    }
}
