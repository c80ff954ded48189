using System;
using System.Collections;
using System.Text;
using System.Threading.Tasks;
using BOSCommon.Drivers;
using BOSCommon.Drivers.Common;
using BOSCommon.Drivers.Parsers;
using RenriLia.EnOcean.Common;

namespace RenriLia.EnOcean.Driver
{
  /// <summary>
  /// TCP client of the EnOcean IP gateway; every line ends with CR LF.
  /// To the gateway: "R" (read: the gateway answers when it is ready) and "W&lt;id&gt;:&lt;type&gt;=&lt;value&gt;"
  /// (send a telegram from one of the gateway's own IDs: type P a rocker switch, value "AI"/"AO"/"BI"...
  /// pressed or "0" released; type 1 one data byte; type 4 four data bytes "b1,b2,b3,b4").
  /// From the gateway: "OK" or "ERR &lt;reason&gt;" for each command, and "T&lt;id&gt;:&lt;type&gt;=&lt;value&gt;"
  /// for each telegram received from the EnOcean network, in the same form.
  /// </summary>
  public class EnOceanDriver : BOSTcpClient
  {
    private readonly EnOceanBBIPGateway mDevice;

    public override DebugType DebugEncoding => DebugType.Ascii;

    public EnOceanDriver(EnOceanBBIPGateway device)
      : base(device, device.IP, device.Port)
    {
      mDevice = device;
    }

    public override Task StartAsync()
    {
      Parser = new LineParser(new byte[] { 13, 10 });
      // The connection counts as established once the gateway answers this read.
      Enqueue(new EnOceanCommand("Read", null, "R", null));
      return Task.CompletedTask;
    }

    public void SendCommand(EnOceanCommand command)
    {
      Enqueue(command);
    }

    /// <summary>
    /// The gateway does not report the telegrams it sends itself: a rocker command is handed to the
    /// devices as if the virtual switch had been pressed or released.
    /// </summary>
    public void VirtualReply(EnOceanCommand command)
    {
      if(command.DeviceType == "P" && ParseTelegram(command.DeviceAddress + ":P=" + command.DeviceValue) is Hashtable data)
      {
        mDevice.OnDataReceived(data);
      }
    }

    public override async Task OnReceiveAsync(byte[] response)
    {
      var line = Encoding.ASCII.GetString(response).Trim();

      if(line == "OK" || line.StartsWith("ERR", StringComparison.Ordinal))
      {
        if(line != "OK")
        {
          mDevice.DebugException(line);
        }

        if(!Connected)
        {
          ConnectionEstablished();
        }

        // A refused command is acknowledged too, so the queue goes on.
        if(await GetLastPacketAsync() is EnOceanCommand last)
        {
          await last.OnAckAsync();
        }
      }
      else if(line.StartsWith("T", StringComparison.Ordinal) && ParseTelegram(line.Substring(1)) is Hashtable data)
      {
        mDevice.OnDataReceived(data);
      }
    }

    /// <summary>
    /// "&lt;id&gt;:P=&lt;button&gt;&lt;I|O&gt;" is a rocker press (Device Type "Switch", Switch ID, Switch Button,
    /// Switch Value true for I, End Transmition false), "&lt;id&gt;:P=0" its release (Switch ID, End
    /// Transmition true), "&lt;id&gt;:4=b1,b2,b3,b4" a four-byte sensor telegram (Device Type
    /// "FourValueSensor", Sensor ID, Value 1..4). Null for anything else.
    /// </summary>
    public static Hashtable ParseTelegram(string telegram)
    {
      var colon = telegram.IndexOf(':');
      var equals = telegram.IndexOf('=');
      if(colon < 1 || equals != colon + 2)
      {
        return null;
      }

      var id = telegram.Substring(0, colon);
      var type = telegram.Substring(colon + 1, 1);
      var value = telegram.Substring(equals + 1);

      if(type == "P" && value == "0")
      {
        return new Hashtable { ["Device Type"] = "Switch", ["Switch ID"] = id, ["End Transmition"] = true };
      }

      if(type == "P" && value.Length == 2 && "ABCD".IndexOf(value[0]) >= 0 && (value[1] == 'I' || value[1] == 'O'))
      {
        return new Hashtable
        {
          ["Device Type"] = "Switch", ["Switch ID"] = id, ["Switch Button"] = (SwitchButtonEnum)"ABCD".IndexOf(value[0]), ["Switch Value"] = value[1] == 'I',
          ["End Transmition"] = false
        };
      }

      var bytes = value.Split(',');
      if(type == "4" && bytes.Length == 4)
      {
        var data = new Hashtable { ["Device Type"] = "FourValueSensor", ["Sensor ID"] = id };
        for(var i = 0; i < 4; i++)
        {
          if(!byte.TryParse(bytes[i], out var b))
          {
            return null;
          }

          data["Value " + (i + 1)] = (int)b;
        }

        return data;
      }

      return null;
    }
  }
}
