/*
 * Drives older TVs over a raw TCP socket using length-prefixed binary frames. Starting queues an
 * authentication frame. OnReceiveAsync cuts the token out of each reply. On Allowed it marks the
 * connection up, reports power on and starts a one-shot ping timer that re-arms itself after each
 * ping. Denied or timed-out replies trigger a reconnect. Key presses and pings go through the base
 * class queue as frames built by EncodeKeycode.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using BOSCommon.Drivers;
using BOSCommon.Drivers.Common;
using BOSCommon.Log.Data;
using RenriLia.SamsungTV.Common;
using RenriLia.SamsungTV;
using RenriLia.SamsungTV.Driver.Common;

namespace RenriLia.SamsungTV.Driver;

public class SamsungTVTCPDriver : BOSTcpClient, ISamsungDriver
{
    private const string AppString = "iphone.iapp.samsung";
    private readonly SamsungTV mDevice;
    private System.Timers.Timer mPingTimer;

    public SamsungTVTCPDriver(SamsungTV device) : base(device, device.Address, device.TCPPort)
    {
	    mDevice = device;
    }

    public override Task StartAsync()
    {
        Authenticate();
	    // The timer is created here but not started; it starts only once the TV answers Allowed.
	    // AutoReset false makes it fire once per Start, so Ping has to re-arm it.
	    mPingTimer = new System.Timers.Timer(10000) { AutoReset = false };
	    mPingTimer.Elapsed += Ping;
        return Task.CompletedTask;
    }

    public override Task StopAsync()
    {
        if (mPingTimer != null)
        {
	        mPingTimer.Stop();
	        mPingTimer.Elapsed -= Ping;
	        mPingTimer.Dispose();
	        mPingTimer = null;
        }
        mDevice.UpdatePower(false);
        return Task.CompletedTask;
    }

    public override Task OnReceiveAsync(byte[] response)
    {
        // Only replies of at least two bytes that start with 0x00 or 0x02 are parsed; all others
        // are ignored.
        if (response != null && response.Length > 1 && (response[0] == 0x00 || response[0] == 0x02))
        {
            // response[1] gives the length of a leading string field. The token length sits at
            // index ipLength + 3 and the token starts at ipLength + 5. For example, with
            // response[1] = 19 the token length is read from byte 22 and the token from byte 24
            // onward.
            var ipLength = response[1];
            var result = new List<byte>();
            // Both checks drop a truncated reply rather than read past its end. The first makes
            // sure the token-length byte exists; the second makes sure the whole token does.
            if (response.Length <= ipLength + 3)
            {
                return Task.CompletedTask;
            }
            var tokenLength = response[ipLength + 3];
            if (response.Length < ipLength + 5 + tokenLength)
            {
                return Task.CompletedTask;
            }
            for (int i = 0; i < tokenLength; i++)
            {
                result.Add(response[ipLength + 5 + i]);
            }
            if (result.SequenceEqual(Responses.Allowed))
            {
                ConnectionEstablished();
                mDevice.UpdatePower(true);
                mPingTimer?.Start();
            }
            else if (result.SequenceEqual(Responses.Denied))
            {
                mDevice.WriteDebug(DebugLogSourceType.Device, "Connection denied.");
                Reconnect("Connection denied.", 3000);
            }
            else if (result.SequenceEqual(Responses.Timeout))
            {
                mDevice.WriteDebug(DebugLogSourceType.Device, "Timeout or cancelled by user.");
                Reconnect("Timeout or cancelled by user.", 3000);
            }
            else if (result.SequenceEqual(Responses.Wait))
            {
                mDevice.WriteDebug(DebugLogSourceType.Device, "Waiting for user confirmation.");
            }
        }

        return Task.CompletedTask;
    }

    public void SendKey(Keycode keycode)
    {
        Enqueue(new SamsungTVQueueItem(nameof(SendKey), EncodeKeycode(keycode.ToString())));
    }

    private void Authenticate()
    {
        var result = new List<byte>();
        var payload = GetAuthenticationPayload();
        result.Add(0x00);
        result.AddRange(EncodeString(AppString));
        result.Add((byte)payload.Count);
        result.Add(0x00);
        result.AddRange(payload);
        
        Enqueue(new SamsungTVQueueItem(nameof(Authenticate), result.ToArray()));
    }

    private List<byte> GetAuthenticationPayload()
    {
        var result = new List<byte>()
        {
            0x64,
            0x00,
        };
        
        result.AddRange(EncodeString(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(mDevice.Url))));
        result.AddRange(EncodeString(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(mDevice.Url))));
        result.AddRange(EncodeString(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(mDevice.Name))));

        return result;
    }

    /// <summary>
    /// Frame layout is 0x00, the app string with its two-byte length, the payload length as one
    /// byte followed by 0x00, then the payload. For KEY_POWEROFF, the 12 bytes become 16 Base64
    /// characters, which give an 18-byte encoded string, a 21-byte payload and a 45-byte frame.
    /// </summary>
    private byte[] EncodeKeycode(string keycode)
    {
        var result = new List<byte>();
        var payload = GetKeycodePayload(keycode);
        result.Add(0x00);
        result.AddRange(EncodeString(AppString));
        result.Add((byte)payload.Count);
        result.Add(0x00);
        result.AddRange(payload);
        return result.ToArray();
    }

    private List<byte> GetKeycodePayload(string keycode)
    {
        var result = new List<byte>()
        {
            0x00,
            0x00,
            0x00,
        };
        result.AddRange(EncodeString(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(keycode))));
        return result;
    }

    /// <summary>
    /// Prefixes the UTF-8 bytes with the character count as a low byte and a zero high byte. The
    /// cast keeps only the low 8 bits, so a length of 300 is written as 44.
    /// </summary>
    private byte[] EncodeString(string data)
    {
        var result = new List<byte>()
        {
            (byte) data.Length,
            0x00,
        };
        result.AddRange(System.Text.Encoding.UTF8.GetBytes(data));
        return result.ToArray();
    }

    private void Ping(object sender, ElapsedEventArgs elapsedEventArgs)
    {
	    Enqueue(new SamsungTVQueueItem("Ping", EncodeKeycode("PING")));
	    mPingTimer.Start();
    }
}
