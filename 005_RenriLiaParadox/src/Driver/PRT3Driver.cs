/*
 * A serial client for a line-based text protocol. Commands are enqueued as PRT3QueueItem strings,
 * and each received line is routed by its leading prefix to the partitions or zones of the owning
 * Paradox device that match its three-digit number. The port uses the device's COM port and baud
 * rate with 8 data bits, no parity, one stop bit and no handshake. StartAsync installs the
 * carriage-return line parser and marks every partition connected; StopAsync marks them
 * disconnected. GetReadItems supplies a status request for every partition and zone. After each
 * received line is handled, the item returned by GetLastPacketAsync is acknowledged if it is a
 * PRT3QueueItem.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO.Ports;
using BOSCommon.Drivers;
using BOSCommon.Drivers.Common;
using BOSCommon.Drivers.Parsers;
using BOSCommon.Node.Common;
using BOSCommon.Log.Data;
using System.Linq;
using RenriLia.Paradox.Driver.Common;
using RenriLia.Paradox.Driver.Data;

namespace RenriLia.Paradox.Driver;

public sealed class PRT3Driver : BOSSerialClient
{
    /// <summary>
    /// The owning device supplies the port settings, the partition and zone collections, and the
    /// debug log.
    /// </summary>
    private readonly Paradox mDevice;

    /// <summary>
    /// Expression-bodied, so both collections are re-read from the device on every access rather
    /// than captured once.
    /// </summary>
    public IEnumerable<Partition> Partitions => mDevice.Partitions;
    public IEnumerable<Zone> Zones => mDevice.Zones;
    public override DebugType DebugEncoding => DebugType.Ascii;
    public override int ReadDelay => 100;
    public override bool CyclicalRead => true;

    /// <summary>
    /// Serial line settings are fixed here; only the port name and baud rate come from the device.
    /// </summary>
    public PRT3Driver(Paradox device) : base(device, device.COMPort, device.BaudRate, 8, Parity.None,
        StopBits.One, Handshake.None)
    {
        mDevice = device;
    }

    public override Task StartAsync()
    {
        // The delimiter 13 is the carriage return that also terminates every PRT3QueueItem
        // command.
        Parser = new LineParser(13);
        base.ConnectionEstablished();

        // ToList copies the partitions so List.ForEach can set each Connected flag.
        Partitions.ToList().ForEach(p =>
        {
            p.Connected = true;
        });

        return Task.CompletedTask;
    }

    public override Task StopAsync()
    {
        Partitions.ToList().ForEach(p =>
        {
            p.Connected = false;
        });

        return Task.CompletedTask;
    }

    public override async Task OnReceiveAsync(byte[] data)
    {
        await ParseReceivedDataAsync(data);
    }

    private async Task ParseReceivedDataAsync(byte[] received)
    {
        // Trim strips the trailing carriage return and any other surrounding whitespace, so the
        // prefix and fixed offsets below count from the first real character.
        var stringData = System.Text.Encoding.Default.GetString(received).Trim();

        // Both flags are substring matches anywhere in the line; a line with neither leaves both
        // false, and every ack- or nak-gated branch below is skipped for it.
        var ack = stringData.Contains("&ok");
        var nak = stringData.Contains("&fail");

        // Only failure replies are written to the debug log at this point; other lines are logged
        // only through LogMessage.
        if (nak)
        {
            mDevice.WriteDebug(DebugLogSourceType.Rx, stringData);
        }

        // Fixed-width layout: a two-letter prefix, a three-digit number at index 2, then the
        // payload from index 5. For "RA012" plus payload, partition 12 gets the payload. A line
        // shorter than five characters makes Substring throw, and non-digit number characters make
        // int.Parse throw.
        if (stringData.StartsWith("RA"))
        {
            var partition = stringData.Substring(2, 3);
            var data = stringData.Substring(5);
            OnPartitionStatus(int.Parse(partition), data);
        }
        else if (stringData.StartsWith("RZ"))
        {
            var zone = stringData.Substring(2, 3);
            var data = stringData.Substring(5);
            OnZoneStatus(int.Parse(zone), data);
        }
        else if (stringData.StartsWith("ZL"))
        {
            var zone = stringData.Substring(2, 3);
            var data = stringData.Substring(5);
            OnZoneLabel(int.Parse(zone), data);
        }
        else if (stringData.StartsWith("AL"))
        {
            var partition = stringData.Substring(2, 3);
            var data = stringData.Substring(5);
            OnPartitionLabel(int.Parse(partition), data);
        }
        else if (stringData.StartsWith("UL") && ack)
        {
        }
        else if ((stringData.StartsWith("AA") || stringData.StartsWith("AQ")) && ack)
        {
            var partition = stringData.Substring(2, 3);
            OnPartitionArm(int.Parse(partition));
        }
        else if ((stringData.StartsWith("AA") || stringData.StartsWith("AQ")) && nak)
        {
            var partition = stringData.Substring(2, 3);
            OnArmFail(int.Parse(partition));
        }
        else if (stringData.StartsWith("AD") && ack)
        {
            var partition = stringData.Substring(2, 3);
            OnPartitionDisarm(int.Parse(partition));
        }
        else if (stringData.StartsWith("AD") && nak)
        {
            var partition = stringData.Substring(2, 3);
            OnDisarmFail(int.Parse(partition));
        }
        else if (stringData.StartsWith("PGM") && ack)
        {
        }
        else if (stringData.StartsWith("G"))
        {
            // Event lines carry three three-digit fields at indexes 1, 5 and 9; the characters at
            // 4 and 8 are skipped. The first field is cast to EventGroup without checking that the
            // value is defined.
            var evn = (EventGroup)int.Parse(stringData.Substring(1, 3));
            var evNumber = int.Parse(stringData.Substring(5, 3));
            var areaNumber = int.Parse(stringData.Substring(9, 3));
            // The line is logged first, then broadcast to every partition and zone.
            LogMessage(evn, evNumber, areaNumber);
            OnSystemEvent(evn, evNumber, areaNumber);
        }

        // Runs for every line, including failures and unrecognized prefixes, and acknowledges the
        // pending item whatever its content.
        if (await GetLastPacketAsync() is PRT3QueueItem pQueueItem) await pQueueItem.CheckResponseAsync(stringData);
    }

    /// <summary>
    /// The event group decides how eventNumber is read: as a user code, keyswitch, door, zone,
    /// module or telephone number, or cast to another enum so its member name is printed. Groups
    /// not listed leave the message empty, and nothing is logged for them.
    /// </summary>
    private void LogMessage(EventGroup eventGroup, int eventNumber, int areaNumber)
    {
        var message = "";

        switch (eventGroup)
        {
            case EventGroup.UserCodeEnteredOnKeypad:
            case EventGroup.ArmingWithMaster:
            case EventGroup.ArmingWithUserCode:
            case EventGroup.DisarmWithMaster:
            case EventGroup.DisarmWithUserCode:
            case EventGroup.DisarmAfterAlarmWithMaster:
            case EventGroup.DisarmAfterAlarmWithUserCode:
            case EventGroup.AlarmCancelledWithMaster:
            case EventGroup.AlarmCancelledWithUserCode:
            case EventGroup.EarlyToDisarmByUser:
            case EventGroup.LateToDisarmByUser:
            case EventGroup.DuressAlarmByUser:
            case EventGroup.EarlyToArmByUser:
            case EventGroup.LateToArmByUser:
            case EventGroup.AccessGrantedToUser:
            case EventGroup.AccessDeniedToUser:
                message = $"{eventGroup} User Code: {eventNumber}";
                break;
            case EventGroup.ArmingWithKeySwitch:
            case EventGroup.DisarmWithKeyswitch:
            case EventGroup.DisarmAfterAlarmWithKeyswitch:
            case EventGroup.AlarmCanceledWithKeyswitch:
                message = $"{eventGroup} Keyswitch Number: {eventNumber}";
                break;
            case EventGroup.RequestToExit:
            case EventGroup.AccessDenied:
            case EventGroup.DoorLeftOpenAlarm:
            case EventGroup.DoorForcedAlarm:
            case EventGroup.DoorLeftOpenRestore:
            case EventGroup.DoorForceOpenRestore:
            case EventGroup.IntelizoneTriggered:
                message = $"{eventGroup} Door Number: {eventNumber}";
                break;
            case EventGroup.SpecialTamper:
                message = $"{eventGroup} Keypad Lockout: {eventNumber}";
                break;
            case EventGroup.BypassProgrammingAccess:
                // An event number of 0 selects the one-touch wording; any other value is shown as
                // a user code.
                if (eventNumber == 0)
                    message = $"{eventGroup} One-Touch Bypass Programming";
                else
                    message = $"{eventGroup} User Code: {eventNumber}";
                break;
            case EventGroup.FailToCommunicateOnTelephoneNumber:
                message = $"{eventGroup} Telephone Number: {eventNumber}";
                break;
            case EventGroup.UtilityKey:
                message = $"{eventGroup} Utility Key: {eventNumber}";
                break;
            case EventGroup.ModuleManuallyRemovedFromCombus:
                message = $"{eventGroup} Module: {eventNumber}";
                break;
            case EventGroup.UserAccessOnDoor:
                // Enum interpolation prints the member name, or the plain number when the value is
                // not defined in that enum.
                message = $"{(NonReportableEvent)eventNumber}";
                break;
            case EventGroup.NonReportableEvent:
                message = $"{(EventGroup)eventNumber}";
                break;
            case EventGroup.SpecialArming:
                // The trailing space becomes part of the logged text.
                message = $"{(SpecialArming)eventNumber} ";
                break;
            case EventGroup.SpecialDisarmEvents:
                message = $"{(SpecialDisarmEvents)eventNumber}";
                break;
            case EventGroup.SpecialAlarm:
                message = $"{(SpecialAlarm)eventNumber}";
                break;
            case EventGroup.TroubleEvent:
                message = $"{(TroubleEvent)eventNumber}";
                break;
            case EventGroup.TroubleRestore:
                message = $"{(TroubleRestore)eventNumber}";
                break;
            case EventGroup.ModuleTrouble:
                message = $"{(ModuleTrouble)eventNumber}";
                break;
            case EventGroup.ModuleTroubleRestore:
                message = $"{(ModuleTroubleRestore)eventNumber}";
                break;
            case EventGroup.SpecialEvents:
                message = $"{(SpecialEvents)eventNumber}";
                break;
            case EventGroup.ZoneOk:
            case EventGroup.ZoneOpen:
            case EventGroup.ZoneTampered:
            case EventGroup.ZoneInFireLoopTrouble:
            case EventGroup.TxDelayZoneAlarm:
            case EventGroup.ZoneBypassed:
            case EventGroup.ZoneInAlarm:
            case EventGroup.FireAlarm:
            case EventGroup.ZoneAlarmRestore:
            case EventGroup.FireAlarmRestore:
            case EventGroup.ZoneShutdown:
            case EventGroup.ZoneTamper:
            case EventGroup.ZoneTamperRestore:
            case EventGroup.LowBatteryOnZone:
            case EventGroup.ZoneSupervisionTrouble:
            case EventGroup.LowBatteryOnZoneRestored:
            case EventGroup.ZoneSupervisionTroubleRestored:
                message = $"{eventGroup} Zone {eventNumber}";
                break;
            case EventGroup.NewModuleAssignedOnCombus:
                message = $"{eventGroup} ID {eventNumber}";
                break;
            case EventGroup.Status1:
                message = $"{eventGroup} {(Status1)eventNumber}";
                break;
            case EventGroup.Status2:
                message = $"{eventGroup} {(Status2)eventNumber}";
                break;
            case EventGroup.Status3:
                message = $"{eventGroup} {(Status3)eventNumber}";
                break;
        }

        if (message != "")
        {
            // The area number prefixes every logged message; for area 1 in a zone event, the text
            // starts "Area 1".
            mDevice.WriteDebug(DebugLogSourceType.Rx, $"Area {areaNumber} {message}");
        }
    }

    /// <summary>
    /// Area requests come first, then zone requests. Numbers are zero-padded to three digits, so
    /// partition 7 gives "RA007". A number above 999 is written in full, for example "RA1234",
    /// which breaks the three-digit layout the parser expects.
    /// </summary>
    public override List<QueueItem> GetReadItems()
    {
        var items = Partitions.Select(part => $"RA{part.PartitionNumber:000}").Select(data => new PRT3QueueItem("GetAreaStatus", data))
            .Cast<QueueItem>().ToList();
 
        items.AddRange(Zones.Select(zone => $"RZ{zone.ZoneNumber:000}")
            .Select(data => new PRT3QueueItem("GetZoneStatus", data)));
     
        return items;
    }

    public void OpenVirtualInput(int inputId)
    {
        // Same three-digit padding as the status requests; the replies to VO and VC go through no
        // dedicated branch in the parser.
        var msg = $"VO{inputId:000}";
        Enqueue(new PRT3QueueItem("OpenVirtualInput", msg));
    }

    public void CloseVirtualInput(int inputId)
    {
        var msg = $"VC{inputId:000}";
        Enqueue(new PRT3QueueItem("CloseVirtualInput", msg));
    }

    public void GetZoneLabel(int zoneId)
    {
        var msg = $"ZL{zoneId:000}";
        Enqueue(new PRT3QueueItem("GetZoneLabel", msg));
    }

    public void GetPartitionLabel(int areaId)
    {
        var msg = $"AL{areaId:000}";
        Enqueue(new PRT3QueueItem("GetAreaLabel", msg));
    }

    /// <summary>
    /// Only an acknowledged UL reply is recognized by the parser, and it updates nothing.
    /// </summary>
    public void GetUserLabel(int userId)
    {
        var msg = $"UL{userId:000}";
        Enqueue(new PRT3QueueItem("GetUserLabel", msg));
    }

    /// <summary>
    /// The code is space-padded on the right to six characters; longer codes are not truncated, and
    /// a null code throws NullReferenceException. The arm type's numeric value is written as one
    /// character. For area 2 and code "1234", the message is "AA002", the type character, then
    /// "1234" and two spaces.
    /// </summary>
    public void ArmPartition(int areaId, ArmType armType, string armCode)
    {
        armCode = armCode.PadRight(6);
        var msg = $"AA{areaId:000}{(char)armType}{armCode}";
        Enqueue(new PRT3QueueItem("ArmArea", msg));
    }

    /// <summary>
    /// Quick arm sends no code: prefix, padded area and arm type character only.
    /// </summary>
    public void QuickArmPartition(int areaId, ArmType armType)
    {
        var msg = $"AQ{areaId:000}{(char)armType}";
        Enqueue(new PRT3QueueItem("QuickArmArea", msg));
    }

    /// <summary>
    /// Unlike ArmPartition, the code is appended as given, without padding to six characters.
    /// </summary>
    public void DisarmPartition(int areaId, string armCode)
    {
        var msg = $"AD{areaId:000}{armCode}";
        Enqueue(new PRT3QueueItem("DisarmArea", msg));
    }

    /// <summary>
    /// The panic commands, SmokeReset and UtilityKey share one shape: a two-letter prefix plus a
    /// three-digit number, with no reply handling of their own beyond the final acknowledgement.
    /// </summary>
    public void EmergencyPanic(int areaId)
    {
        var msg = $"PE{areaId:000}";
        Enqueue(new PRT3QueueItem("EmergencyPanic", msg));
    }

    public void MedicalPanic(int areaId)
    {
        var msg = $"PM{areaId:000}";
        Enqueue(new PRT3QueueItem("MedicalPanic", msg));
    }

    public void FirePanic(int areaId)
    {
        var msg = $"PF{areaId:000}";
        Enqueue(new PRT3QueueItem("FirePanic", msg));
    }

    public void SmokeReset(int areaId)
    {
        var msg = $"SR{areaId:000}";
        Enqueue(new PRT3QueueItem("SmokeReset", msg));
    }

    public void UtilityKey(int keyId)
    {
        var msg = $"UK{keyId:000}";
        Enqueue(new PRT3QueueItem("UtilityKey", msg));
    }

    /// <summary>
    /// Every zone with a matching number is updated; no match ignores the reply, and duplicate
    /// numbers update each zone.
    /// </summary>
    internal void OnZoneStatus(int zoneId, string data)
    {
        foreach (var zone in Zones.Where(x => x.ZoneNumber == zoneId))
        {
            zone.OnStatusRequest(zoneId, data);
        }
    }

    internal void OnZoneLabel(int zoneId, string data)
    {
        foreach (var zone in Zones.Where(x => x.ZoneNumber == zoneId))
        {
            // The zone's host node takes the label text as its new name.
            zone.Host.Rename(data);
        }
    }

    internal void OnPartitionLabel(int partitionId, string data)
    {
        foreach (var partition in Partitions.Where(x => x.PartitionNumber == partitionId))
        {
            partition.Host.Rename(data);
        }
    }

    internal void OnPartitionStatus(int partitionId, string data)
    {
        foreach (var partition in Partitions.Where(x => x.PartitionNumber == partitionId))
        {
            partition.OnStatusRequest(partitionId, data);
        }
    }

    internal void OnPartitionArm(int partitionId)
    {
        foreach (var partition in Partitions.Where(x => x.PartitionNumber == partitionId))
        {
            partition.OnArmed();
        }
    }

    internal void OnPartitionDisarm(int partitionId)
    {
        foreach (var partition in Partitions.Where(x => x.PartitionNumber == partitionId))
        {
            partition.OnDisarmed();
        }
    }

    internal void OnSmokeReset(int partitionId)
    {
        foreach (var partition in Partitions.Where(x => x.PartitionNumber == partitionId))
        {
            partition.OnDisarmed();
        }
    }


    /// <summary>
    /// Every partition and zone receives every event, whatever its area number.
    /// </summary>
    internal void OnSystemEvent(EventGroup eventGroup, int eventNumber, int areaNumber)
    {
        foreach (var partition in Partitions)
        {
            partition.OnSystemEventReceived(eventGroup, eventNumber, areaNumber);
        }

        foreach (var zone in Zones)
        {
            zone.OnSystemEventReceived(eventGroup, eventNumber, areaNumber);
        }
    }

    /// <summary>
    /// Arm and disarm failures both end in the same OnFail call on the matching partitions.
    /// </summary>
    internal void OnArmFail(int partitionId)
    {
        foreach (var partition in Partitions.Where(x => x.PartitionNumber == partitionId))
        {
            partition.OnFail();
        }
    }

    internal void OnDisarmFail(int partitionId)
    {
        foreach (var partition in Partitions.Where(x => x.PartitionNumber == partitionId))
        {
            partition.OnFail();
        }
    }
}
