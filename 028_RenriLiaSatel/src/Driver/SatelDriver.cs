/*
 * Drives an alarm panel over TCP through the base client's queue. StartAsync installs the frame
 * parser and asks for the panel version; the first answer calls ConnectionEstablished and queries
 * every configured output. Each poll asks only which readings changed, and OnReceiveAsync enqueues
 * just those reads from the answer bitmap. Read answers then update zones, partitions, outputs and
 * trouble parts by bit number. Controls are queued with the user code packed as hex digits, and
 * the panel's result frame goes to OnAckAsync or ResumeAsync of the pending item.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BOSCommon.Drivers;
using BOSCommon.Drivers.Common;
using RenriLia.Satel.Driver.Common;
using RenriLia.Satel.Driver.Data;
using RenriLia.Satel.Driver.Helpers;

namespace RenriLia.Satel.Driver;

/// <summary>
/// TCP client of an INTEGRA panel's ETHM-1 module. It asks the panel which readings have new data
/// (0x7F) ten times a second and reads those; controls (arm, disarm, bypass, outputs) carry the user
/// code and are answered by a 0xEF result.
/// </summary>
public class SatelDriver : BOSTcpClient
{
    /// <summary>
    /// The reading commands this driver understands, grouped by what they update. Both the new-data
    /// bitmap and OnReading dispatch on membership in these lists.
    /// </summary>
    private static readonly byte[] ZoneReadings = [0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x26, 0x28, 0x29];
    private static readonly byte[] PartitionReadings = [0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F, 0x10, 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x25, 0x27, 0x2A, 0x2B];
    private static readonly byte[] TroubleReadings = [0x1B, 0x1C, 0x1D, 0x1E, 0x1F, 0x2C, 0x2D];
    private readonly Satel mDevice;

    public SatelDriver(Satel device)
        : base(device, device.IPAddress, device.Port)
    {
        mDevice = device;
    }

    public override bool CyclicalRead => true;

    public override int ReadDelay => 100;

    public override Task StartAsync()
    {
        // Set before anything is queued, so the first answer is already framed by SatelParser.
        Parser = new SatelParser();
        Enqueue(new SatelQueueItem("IntegraVersion", [(byte)Reading.IntegrAversion]));
        return Task.CompletedTask;
    }

    public override List<QueueItem> GetReadItems()
    {
        // Each poll sends only the new-data request; the actual readings are queued from its
        // answer.
        return [new SatelQueueItem("NewData", [(byte)Reading.ListOfNewDataInAboveCmds])];
    }

    /// <summary>Reads every zone, partition, trouble and output state of the panel again.</summary>
    public void GetEvents()
    {
        // The outputs state command is appended because it is in none of the three lists.
        foreach (var command in ZoneReadings.Concat(PartitionReadings).Concat(TroubleReadings).Append((byte)Reading.OutputsState))
            EnqueueRead(new SatelQueueItem(((Reading)command).ToString(), [command]));
    }

    /// <summary>
    /// Partition bitmaps are 4 bytes (32 partitions); the zone and output bitmaps below are 16
    /// bytes (128).
    /// </summary>
    public void Arm(ArmMode mode, string code, int[] partitions) => Control((byte)mode, code, Bits(partitions, 4));

    public void ForceArm(ForceArmMode mode, string code, int[] partitions) => Control((byte)mode, code, Bits(partitions, 4));

    public void Disarm(string code, int[] partitions) => Control((byte)Data.Control.Disarm, code, Bits(partitions, 4));

    public void ClearAlarm(string code, int[] partitions) => Control((byte)Data.Control.ClearAlarm, code, Bits(partitions, 4));

    public void BypassZones(string code, int[] zones) => Control((byte)Data.Control.ZonesBypass, code, Bits(zones, 16));

    public void UnbypassZones(string code, int[] zones) => Control((byte)Data.Control.ZonesUnbypass, code, Bits(zones, 16));

    public void SwitchOutputs(string code, int[] outputs) => Control((byte)Data.Control.OutputsSwitch, code, Bits(outputs, 16));

    public void SetOutputs(bool state, string code, List<Output> outputs)
    {
        var command = state ? Data.Control.OutputsOn : Data.Control.OutputsOff;
        var data = ControlData((byte)command, code, Bits(outputs.Select(o => o.OutputNumber), 16));
        // A dedicated queue item keeps the outputs and the target state along with the frame.
        Enqueue(new SatelSetOutputsQueueItem(command.ToString(), data, outputs, state));
    }

    public void GetOutputInfo(int outputId)
    {
        Enqueue(new SatelQueueItem("OutputInfo", [(byte)Reading.DeviceInfo, (byte)DeviceType.Output, (byte)outputId]));
    }

    public override async Task OnReceiveAsync(byte[] frame)
    {
        var payload = Helper.DecodeFrame(frame);
        if (payload == null)
        {
            WriteError("Frame with a wrong crc dropped");
            return;
        }

        var command = payload[0];
        var data = payload.Skip(1).ToList();
        // Fetched before dispatch so the answer can be matched to the request still pending.
        var last = await GetLastPacketAsync() as SatelQueueItem;
        if (command == (byte)Result.CommandResponse)
        {
            var response = (CommandResponse)data[0];
            // Ok and CommandAccepted both count as success. Any other code goes to the host as an
            // exception, and the pending item is resumed.
            if (response == CommandResponse.Ok || response == CommandResponse.CommandAccepted)
            {
                if (last != null) await last.OnAckAsync();
            }
            else
            {
                mDevice.Host.Exception(response.ToString());
                if (last != null) await last.ResumeAsync();
            }
            return;
        }

        // State is updated before the pending item learns which command was answered.
        OnReading(command, data);
        if (last != null)
            await last.ReceivedAsync(command);
    }

    private void OnReading(byte command, List<byte> data)
    {
        if (command == (byte)Reading.IntegrAversion)
        {
            // Only a version answer that arrives while not connected establishes the connection
            // and queries output info; later ones do nothing.
            if (!Connected)
            {
                ConnectionEstablished();
                foreach (var output in mDevice.Outputs)
                    GetOutputInfo(output.OutputNumber);
            }
        }
        else if (command == (byte)Reading.ListOfNewDataInAboveCmds)
        {
            // Bit i of the answer stands for command i, lowest bit first. A second byte of 0x01
            // sets i = 8, and 0x08 is a zone reading, so it is enqueued. Set bits for commands
            // outside the known lists are ignored.
            for (var i = 0; i < data.Count * 8; i++)
            {
                var reading = (byte)i;
                if ((data[i / 8] & (1 << (i % 8))) != 0 && (ZoneReadings.Contains(reading) || PartitionReadings.Contains(reading) || TroubleReadings.Contains(reading) || reading == (byte)Reading.OutputsState))
                    EnqueueRead(new SatelQueueItem(((Reading)reading).ToString(), [reading]));
            }
        }
        else if (ZoneReadings.Contains(command))
            mDevice.Zones.ToList().ForEach(z => z.OnStatusReceived(command, Bit(data, z.ZoneNumber)));
        else if (PartitionReadings.Contains(command))
            mDevice.Partitions.ToList().ForEach(p => p.OnStatusReceived(command, Bit(data, p.PartitionNumber)));
        else if (command == (byte)Reading.OutputsState)
            mDevice.Outputs.ToList().ForEach(o => o.OnStatusReceived(command, Bit(data, o.OutputNumber)));
        else if (command == (byte)Reading.DeviceInfo)
        {
            // The first data byte is the device type, so output answers and other devices take
            // separate paths.
            if (data[0] == (byte)DeviceType.Output)
                mDevice.OutputInfoReceived(new OutputInfo(data));
            else
                mDevice.DeviceInfoReceived(new DeviceInfo(data));
        }
        else
        {
            // Commands that match none of the trouble parts fall through and are ignored.
            switch ((Reading)command)
            {
                case Reading.TroublesPart1: mDevice.Troubles1Received(new TroublePart1(data)); break;
                case Reading.TroublesPart2: mDevice.Troubles2Received(new TroublePart2(data)); break;
                case Reading.TroublesPart3: mDevice.Troubles3Received(new TroublePart3(data)); break;
                case Reading.TroublesPart4: mDevice.Troubles4Received(new TroublePart4(data)); break;
                case Reading.TroublesPart5: mDevice.Troubles5Received(new TroublePart5(data)); break;
                case Reading.TroublesPart6: mDevice.Troubles6Received(new TroublePart6(data)); break;
                case Reading.TroublesPart7: mDevice.Troubles7Received(new TroublePart7(data)); break;
            }
        }
    }

    private void Control(byte command, string code, byte[] bits)
    {
        // The queue item is named after the command as two hex digits, so command 10 gives "0A".
        Enqueue(new SatelQueueItem(command.ToString("X2"), ControlData(command, code, bits)));
    }

    /// <summary>
    /// Command, the user code as 8 bytes of digits (one a nibble, the rest filled with F), then the
    /// bitmap of partitions, zones or outputs.
    /// </summary>
    private static byte[] ControlData(byte command, string code, byte[] bits)
    {
        // The code is padded with F and cut to 16 hex digits, two per byte, so "1234" becomes 12
        // 34 FF FF FF FF FF FF. A null code gives all FF, and a non-hex character throws
        // FormatException.
        var digits = (code ?? "").PadRight(16, 'F').Substring(0, 16);
        var data = new List<byte> { command };
        for (var i = 0; i < 16; i += 2)
            data.Add(System.Convert.ToByte(digits.Substring(i, 2), 16));
        data.AddRange(bits);
        return data.ToArray();
    }

    /// <summary>Bit n-1 is set for each number n (partition, zone or output, counted from 1).</summary>
    private static byte[] Bits(IEnumerable<int> numbers, int length)
    {
        var bits = new byte[length];
        // Numbers outside 1 to length*8 are dropped; zone 10 sets bit 1 of byte 1, which is 0x02.
        foreach (var n in numbers.Where(n => n >= 1 && n <= length * 8))
            bits[(n - 1) / 8] |= (byte)(1 << ((n - 1) % 8));
        return bits;
    }

    private static bool Bit(List<byte> data, int number)
    {
        // Numbers below 1, or past the end of the answer, read as false.
        return number >= 1 && (number - 1) / 8 < data.Count && (data[(number - 1) / 8] & (1 << ((number - 1) % 8))) != 0;
    }
}

/// <summary>
/// Cuts the received stream into frames from FE FE to FE 0D (an FE inside a frame is always
/// followed by F0, so FE 0D only ends one).
/// </summary>
public class SatelParser : ParserBase
{
    public override byte[] StartBytes => [0xFE, 0xFE];

    public override bool CheckStartBytes => true;

    public override bool IsCommandComplete(byte[] buffer, int length)
    {
        // The length check stops FE FE 0D, where the second start byte would pair with 0D, from
        // counting as a whole frame.
        return length >= 4 && EndsWith(buffer, [0xFE, 0x0D], length);
    }
}
